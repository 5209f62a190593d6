/*
 * Handles the site root under the default route by rendering the Index view with
 * ac.getUploadList() as its model; ac comes through the constructor.
 */
using System.Web.Mvc;
using ZendeBex.Models;

namespace ZendeBex.Controllers
{
    public class HomeController : Controller
    {
        private IAccount1 ac;

        public HomeController(IAccount1 ac1)
        {
            this.ac = ac1;
        }

        // GET: Home
        public ActionResult Index()
        {
            return View(ac.getUploadList());
        }
    }
}
