/*
 * Handles product viewing, search by category and by name, and a session cart. The cart is a
 * List<Product> kept under Session["cart"]; Add_to_cart fills it, Cart totals it, and Logout drops
 * it by clearing the session.
 */
using ElectroMart.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace ElectroMart.Controllers
{
    public class ProductController : Controller
    {
        /// <summary>
        /// Creates and stores an empty list on first access, so every caller in a session sees the
        /// same cart.
        /// </summary>
        private List<Product> list { get { return (List<Product>)(Session["cart"] ?? (Session["cart"] = new List<Product>())); } }
        // GET: Product
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult shop_item()
        {
            if (Session["user"] != null)
            {
                // int.Parse throws if item_id is missing or not a number.
                int item_id = int.Parse(Request["item_id"]);
                Database1Entities3 d = new Database1Entities3();
                return View(d.Products.Where(x => x.Id == item_id).First());
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }

        public ActionResult SearchResult()
        {
            string cat = Request["category"];
            Database1Entities3 d = new Database1Entities3();
            List<Product> p = d.Products.Where(x => x.Category.Equals(cat)).ToList<Product>();
            return View(p);
        }

        public ActionResult Add_to_cart()
        {
            
            int item_id = int.Parse(Request["item_id"]);
            Database1Entities3 d = new Database1Entities3();
            Product product = d.Products.Find(item_id);
            if (product != null)
            {
                // Adding the same product twice stores two entries, and both count toward the
                // total.
                list.Add(product);
            }
            return RedirectToAction("Home_Page", "Home");
        }

        public JsonResult SearchBar()
        {
            string name = Request["searchtext"];
            Database1Entities3 d = new Database1Entities3();
            // Matches any product whose name contains the search text, and the result is returned
            // as JSON even to GET requests.
            List<Product> p = d.Products.Where(x => x.Name.Contains(name)).ToList<Product>();
            return Json(p, JsonRequestBehavior.AllowGet);
            
        }
        

        public ActionResult Logout()
        {
            Session.Clear();
            return RedirectToAction("Index", "Home");
        }

        public ActionResult Cart()
        {
            int total = 0;
            foreach(Product p in list)
            {
                // For example, items priced 300, 300 and 450 give a total of 1050.
                total = total + p.Price;
            }
            ViewBag.total = total;
            return View(list);
        }

        
    }
}
