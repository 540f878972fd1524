/*
 * Renders the public pages. Home_Page shows the full product list only when a user name is in the
 * session and otherwise redirects to Index.
 */
using ElectroMart.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace ElectroMart.Controllers
{
    public class HomeController : Controller
    {
        
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult Home_Page()
        {
            // Session["user"] is set by sign-in in UserController.
            if(Session["user"] != null)
            {
                Database1Entities3 d = new Database1Entities3();
                // Loads every product, with no filter or paging.
                return View(d.Products.ToList<Product>());
            }
            return RedirectToAction("Index");
            
        }
        public ActionResult About()
        {
            return View();
        }
        public ActionResult Services()
        {
            return View();
        }
        public ActionResult Contact()
        {
            return View();
        }
        public ActionResult thankyou()
        {
            return View();
        }
    }
}
