/*
 * Serves the admin area: adding admins and products, and listing, editing and deleting products.
 * Every action first passes OnAuthorization, which checks the session user name against admin
 * rows. Writes go through the injected repositories, while reads open a fresh Database1Entities3
 * context directly. Uploaded images are stored under ~/images with a GUID file name, and only that
 * name is kept on the entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ElectroMart.Models;

namespace ElectroMart.Controllers
{
    public class AdminController : Controller
    {
        public IUserRepository repo;
        public IProductRepository p_repo;
        public AdminController(IUserRepository user, IProductRepository prod)
        {
            repo = user;
            p_repo = prod;
        }
        // Only a signed-in admin reaches the admin pages and actions
        protected override void OnAuthorization(AuthorizationContext filterContext)
        {
            string uName = (string)Session["user"];
            // An unset session name, or a user whose row has any AccType other than "Admin",
            // matches nothing; setting Result then replaces the action with a redirect to sign in.
            if(!new Database1Entities3().Users.Any(x => x.Username == uName && x.AccType == "Admin"))
            {
                filterContext.Result = RedirectToAction("Signin", "User");
            }
        }
        // GET: Admin
        public ActionResult Home_Page()
        {
            
            
            return View();
        }
        public ActionResult Add_Admin()
        {
            return View();
        }

        public ActionResult Add_Product()
        {
            return View();
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(User u)
        {
            if(ModelState.IsValid)
            {
                Database1Entities3 d = new Database1Entities3();
                try
                {
                    // First throws when no user has this name, so the catch block is the path that
                    // creates the admin; an existing name skips it and ends at the redirect back
                    // to Add_Admin.
                    User us = d.Users.Where(m => m.Username.Equals(u.Username)).First();
                    
                }
                catch(Exception e)
                {
                    if(u.Picture != null)
                    {
                        HttpPostedFileBase imgs = Request.Files[0];
                        // A GUID name keeps two uploads of, say, photo.png from overwriting each
                        // other, because each file gets a fresh <guid>.png name.
                        string pic = Guid.NewGuid() + System.IO.Path.GetExtension(imgs.FileName);
                        string pathh = Server.MapPath("~/images/" + pic);
                        imgs.SaveAs(pathh);
                        u.Picture = pic;
                    }

                    u.AccType = "Admin";
                    // The plain password is passed on, and UserRepository.save hashes it before
                    // inserting.
                    repo.save(u);
                    return RedirectToAction("Home_Page", "Admin");
                }
            }
            return RedirectToAction("Add_Admin", "Admin");
        }
        

        public ActionResult Edit_Products()
        {
            Database1Entities3 d = new Database1Entities3();
            return View(d.Products.ToList<Product>());
        }

        public ActionResult ModifyProduct(int id)
        {
            Database1Entities3 d = new Database1Entities3();
            return View(d.Products.Where(x => x.Id == id).First());
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Modify_Prod_DB(Product p)
        {
            if(ModelState.IsValid)
            {
                Database1Entities3 d = new Database1Entities3();
                // The stored row is read only to recover its picture name when no new one is
                // given.
                Product stored = d.Products.Where(x => x.Id == p.Id).First();
                if(Request.Files.Count != 0)
                {
                    if(p.Picture == null)
                    {
                        // A null bound Picture means no replacement was chosen, so the stored file
                        // name is kept.
                        p.Picture = stored.Picture;
                    }
                    else
                    {
                        HttpPostedFileBase file = Request.Files[0];
                        string filepicture = Guid.NewGuid() + System.IO.Path.GetExtension(file.FileName);
                        string pathp = Server.MapPath("~/images/" + filepicture);
                        file.SaveAs(pathp);
                        p.Picture = filepicture;
                    }
                    // Modify copies every bound value onto the row with the same Id.
                    p_repo.Modify(p);
                    return RedirectToAction("Home_Page", "Admin");
                }
                else
                {
                    p_repo.Modify(p);
                    return RedirectToAction("Home_Page", "Admin");
                }
                    
            }
            return RedirectToAction("Edit_Products", "Admin");
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteProduct(int id)
        {
            // delete throws when no product has this id.
            p_repo.delete(id);
            return RedirectToAction("Home_Page", "Admin");
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult New_Product_Add(Product p)
        {
            if(ModelState.IsValid)
            {
                // The first posted file becomes the product image, and its saved name replaces
                // whatever Picture value was bound.
                HttpPostedFileBase file = Request.Files[0];
                string filepicture = Guid.NewGuid() + System.IO.Path.GetExtension(file.FileName);
                string pathp = Server.MapPath("~/images/" + filepicture);
                file.SaveAs(pathp);
                p.Picture = filepicture;
                p_repo.save(p);
                return RedirectToAction("Home_Page", "Admin");
            }
            return RedirectToAction("Add_Product", "Admin");
        }
    }
}
