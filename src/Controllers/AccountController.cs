/*
 * Serves account pages (sign-in, sign-up, profile, purchase history, password reset and admin user
 * deletion), reading and writing users and cart rows through the injected IAccount1 repository.
 * Sign-in state lives in session: validateSignin sets "username" and, for admin accounts, "admin";
 * logout clears everything. Other actions check these keys before touching the repository.
 * Repository exceptions become a 404 response or a redirect to sign-in rather than an error page.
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
    public class AccountController : Controller
    {
        private IAccount1 ac;
        /// <summary>
        /// The container supplies the IAccount1 implementation; NinjectWebCommon binds it to
        /// LoginRepository1.
        /// </summary>
        public AccountController(IAccount1 ac1)
        {
            this.ac = ac1;
        }
        // GET: Account
        public ActionResult Index()
        {
            // A missing "username" entry means nobody has signed in; the ToString call below
            // depends on this check.
            if (Session["username"] == null)
            {
                return Redirect("../Account/signin");
            }
            else
            {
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
        }
        public ActionResult history()
        {
            if (Session["username"] == null)
            {
                return Redirect("../Account/signin");
            }
            else
            {
                string username = Session["username"].ToString();
                try
                {
                    // Returns the cart rows stored for this user, which AdminController.addToCart
                    // writes one per call.
                    List<cart> c = ac.getListFromCart(username);
                    return View(c);
                }
                catch
                {
                    return HttpNotFound();
                }
            }
        }

        public ActionResult signin()
        {
            return View();
        }
       
        [HttpPost]
        public ActionResult validateSignin(login l)
        {
            try
            {
                // A null result means no account matched the username and password and gives a
                // 404; a thrown exception sends the user back to sign-in instead.
                login log = ac.getUserFromPwd(l.username, l.pwd);
                if (log == null)
                {
                    return HttpNotFound();
                }
                else
                {
                    Session["username"] = l.username;
                    // Clearing cart and admin first keeps a previous user's cart list or admin
                    // flag from carrying over into this session.
                    Session["CartItems"] = null;
                    Session["admin"] = null;
                    // Accounts whose Id is 2 or 4 are treated as admins: their username is also
                    // stored under "admin", which the admin-only actions check.
                    if (log.Id == 4 || log.Id == 2)
                    {
                        Session["admin"] = l.username;
                        return Redirect("../Admin/Index");
                    }
                    else
                    {
                        return Redirect("../Account/Index");
                    }
                }
                
            }
            catch
            {
                return Redirect("../Account/signin");
            }
        }
        public ActionResult logout()
        {
            Session.RemoveAll();
            return Redirect("../Home/Index");
        }

        public ActionResult forgot()
        {
            return View();
        }
        public ActionResult forgot1(login l)
        {
            try
            {
                // resetPassword's result reaches the view only through ViewBag.pwd.
                ViewBag.pwd = ac.resetPassword(l.username, l.code);
                return View();
            }
            catch
            {
                return HttpNotFound();
            }
        }
        public ActionResult signup()
        {
            return View();
        }
        
        public JsonResult Availability(string u)
        {
            try
            {
                // Returns true when getUser finds the name, and false when it returns null or
                // throws.
                var query = ac.getUser(u);
                if(query != null)
                {
                    return Json(true, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(false, JsonRequestBehavior.AllowGet);
                }
            }
            catch
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }
        [HttpPost]
        public ActionResult validateSignup(login l)
        {
            // Sign-up needs a valid model and at least one posted file; only the first file is
            // used.
            if (ModelState.IsValid && Request.Files.Count > 0)
            {
                HttpPostedFileBase file = Request.Files[0]; //Uploaded file            
                string ext = Path.GetExtension(file.FileName).ToLower();
                // The extension is lowercased first, so "photo.PNG" passes as ".png"; any other
                // type returns to sign-up with nothing saved.
                if (!new[] { ".gif", ".jpg", ".jpeg", ".png", ".webp" }.Contains(ext))
                {
                    return Redirect("../Account/signup");
                }
                //Save file to server folder        
                string path = "../Images/" + Guid.NewGuid().ToString("N") + ext;
                // The "N" format gives 32 hex digits without dashes, so each upload gets its own
                // file name; the relative path is what SaveLogin stores.
                file.SaveAs(Server.MapPath(path));
                l.path = path;
                ac.SaveLogin(l);
                Session["username"] = l.username;

                return Redirect("../Account/signin");
            }
            else
            {
                return Redirect("../Account/signin");
            }
        }
        public ActionResult deleteUser()
        {
            // Only a session whose "admin" entry was set by validateSignin can list or delete
            // users.
            if (Session["admin"] == null)
            {
                return Redirect("../Account/signin");
            }
            try
            {
                List<login> list = ac.getUserList();
                return View(list);
            }
            catch
            {
                return HttpNotFound();
            }
            
        }
        public ActionResult confirmDeleteUser(string username)
        {
            if (Session["admin"] == null)
            {
                return Redirect("../Account/signin");
            }
            try
            {
                ac.deleteUser(username);
                return Redirect("../Admin/Index");
            }
            catch
            {
                return HttpNotFound();
            }
        }
    }
}
