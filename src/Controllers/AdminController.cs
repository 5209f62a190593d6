/*
 * Handles admin item management and the shopping cart, with the same session keys
 * AccountController sets at sign-in. Uploading and deleting items need "admin"; the other actions
 * need only "username". The "CartItems" session entry holds a list of item names: addToCart
 * appends to it, recomputes the order total from each item's price, and saves a cart row that the
 * account history page reads. checkout clears that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ZendeBex.Models;

namespace ZendeBex.Controllers
{
    public class AdminController : Controller
    {
        private IAccount1 ac;

        public AdminController(IAccount1 ac1)
        {
            this.ac = ac1;
        }

        // GET: Admin
        public ActionResult Index()
        {
            if (Session["username"] == null)
            {
                return Redirect("../Account/signin");
            }
            string username = Session["username"].ToString();
            try
            {
                login l = ac.getUser(username);
                return View(l);
            }
            catch
            {
                return HttpNotFound();
            }
        }
        public ActionResult confirmUpload(upload u)
        {
            if (Session["admin"] == null)
            {
                return Redirect("../Account/signin");
            }
            HttpPostedFileBase file = Request.Files[0]; //Uploaded file            
            string ext = Path.GetExtension(file.FileName).ToLower();
            // Uses the same image extension check as sign-up; a rejected file returns to the
            // add-item page.
            if (!new[] { ".gif", ".jpg", ".jpeg", ".png", ".webp" }.Contains(ext))
            {
                return Redirect("../Admin/addItem");
            }
            //Save file to server folder        
            string path = "../Images/" + Guid.NewGuid().ToString("N") + ext;
            file.SaveAs(Server.MapPath(path));
            u.path = path;
            ac.SaveUpload(u);
           
            return View();
        
        }
        public ActionResult addItem()
        {
            if (Session["username"] == null)
            {
                return Redirect("../Account/signin");
            }
            else
            {
                return View();
            }
            
        }
        public ActionResult deleteItem()
        {
            if (Session["username"] == null)
            {
                return Redirect("../Account/signin");
            }
            else
            {
                return View();
            }
        }
        public ActionResult confirmDelete(upload u)
        {
            if (Session["admin"] == null)
            {
                return Redirect("../Account/signin");
            }
            try
            {
                // The item is identified by both name and category from the posted form.
                ac.deleteUpload(u.name, u.category);
                return View();
            }
            catch
            {
                return HttpNotFound();
            }
        }
        public ActionResult checkout()
        {
            if (Session["username"] == null)
            {
                return Redirect("../Account/signin");
            }
            // Only the session list is cleared; this action removes no stored cart rows.
            Session["CartItems"] = null;
            return View();
        }
        public ActionResult addToCart(string itemName)
        {
            // This new list is used only when the session has no cart yet; otherwise the session's
            // list replaces it.
            List<string> shoppingCart = new List<string>();
            if (Session["username"] == null )
            {
                return Redirect("../Account/signin");
            }
            else
            {
                if(Session["CartItems"] == null)
                {
                    shoppingCart.Add(itemName);
                    Session["CartItems"] = shoppingCart;
                }
                else
                {
                    shoppingCart = (List<string>)Session["CartItems"];
                    shoppingCart.Add(itemName);
                    Session["CartItems"] = shoppingCart;
                }
               
            }
            try
            {
                List<upload> order = new List<upload>();
                // The total is recomputed over the whole cart on each call: items priced "10" and
                // "25" give 35. Prices are stored as strings, so a non-numeric price throws here
                // and gives a 404.
                int total = 0;
                for (int i = 0; i < shoppingCart.Count; i++)
                {
                    // order[i] lines up with shoppingCart[i] because exactly one upload is added
                    // per name.
                    order.Add(ac.getUpload(shoppingCart[i]));
                    total = total + int.Parse(order[i].price); 

                }
                string username = Session["username"].ToString();
                cart c = new cart();
                login l = ac.getUser(username);
                // The item is looked up again for its category, so the cart row records user, item
                // name and category.
                upload u = ac.getUpload(itemName);
                c.username = l.username;
                c.itemName = itemName;
                c.category = u.category;

                ac.AddToCart(c);
                ViewBag.total = total;
                return View(order);
            }
            catch
            {
                return HttpNotFound();
            }

            
            
        }


    }
}
