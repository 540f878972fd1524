/*
 * Handles sign-up, sign-in, the username check and password changes for users. Sign-in looks the
 * user up by name, verifies the password against the stored hash and records the name in
 * Session["user"], which the other controllers read to gate their pages. New accounts go through
 * IUserRepository, which hashes the password on insert.
 */
using ElectroMart.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;

namespace ElectroMart.Controllers
{
    public class UserController : Controller
    {
        // GET: User
        public IUserRepository repo;
        public UserController(IUserRepository user)
        {
            repo = user;
        }
        public ActionResult Index()
        {
            return View();
        }

        public JsonResult CheckUserName()
        {
            string u = Request["UserName"];
            try
            {
                Database1Entities3 d = new Database1Entities3();
                // First throws when nothing matches, so the result is true when the name is
                // already taken and false when it is free.
                User user = d.Users.Where(m => m.Username.Equals(u)).First();
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch(Exception e)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }
        [ValidateAntiForgeryToken]
        [HttpPost]
        ///This Function is used for the Login validation
        public ActionResult CheckUserNamePassword(User u)
        {
            

            if (ModelState.IsValid)
            {
                string uName = u.Username;
                string pass = u.Password;
                Database1Entities3 d = new Database1Entities3();
                User u2;
                try
                {
                    u2 = d.Users.Where(x => x.Username.Equals(uName)).First();

                }

                catch (Exception e)
                {
                    // An unknown user name sends the visitor back to sign in.
                    return RedirectToAction("Signin", "User");
                }
                // The stored value is a hash made by Crypto.HashPassword, so the typed password is
                // checked against that hash rather than compared as text.
                bool passOk = Crypto.VerifyHashedPassword(u2.Password, pass);
                // The account type picks the landing page; a correct password on an account of any
                // other type still ends at sign in.
                if(passOk && u2.AccType.Equals("User"))
                {
                    //session
                    Session["user"] = uName;
                    return RedirectToAction("Home_Page", "Home");
                }
                else if(passOk && u2.AccType.Equals("Admin"))
                {
                    //session
                    Session["user"] = uName;
                    return RedirectToAction("Home_Page", "Admin");
                }
                else
                    return RedirectToAction("Signin", "User");
            }
            else
            {
                return View("Signin");
            }

        }
        //This function is used to make user SignUp
        public ActionResult Signup()
        {
            return View();
        }

        
        public ActionResult Signin()
        {
           return View();
        }
        public ActionResult Edit()
        {

            
            return View();
        }
        public ActionResult SaveChanges(User u)
        {
            if (ModelState.IsValid)
            {
                string uName = (string)Session["user"];
                Database1Entities3 d = new Database1Entities3();
                // The new password is hashed before saving, and First throws if the session name
                // has no matching row.
                d.Users.Where(x => x.Username.Equals(uName)).First().Password = Crypto.HashPassword(u.Password);
                d.SaveChanges();
            }
            return RedirectToAction("Home_Page" , "Home");
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        // This function is used to insert the user before checking weather it exists or not
        public ActionResult Create(User u)
        {
            if (ModelState.IsValid)
            {
                Database1Entities3 d = new Database1Entities3();
                try
                {
                    // First throws when the name is free, so the catch block is where the account
                    // is created; a taken name falls through to the redirect back to Signup.
                    User us = d.Users.Where(m => m.Username.Equals(u.Username)).First();

                }
                catch (Exception e)
                {
                    if (u.Picture != null)
                    {
                        HttpPostedFileBase imgs = Request.Files[0];
                        string ext = System.IO.Path.GetExtension(imgs.FileName).ToLower();
                        // The extension is lowercased first, so Photo.JPG gives .jpg and passes,
                        // while .bmp is refused and nothing is saved.
                        if (!new[] { ".png", ".jpg", ".jpeg", ".gif" }.Contains(ext))
                        {
                            return RedirectToAction("Signup", "User");
                        }
                        string pic = Guid.NewGuid() + ext;
                        string pathh = Server.MapPath("~/images/" + pic);
                        imgs.SaveAs(pathh);
                        u.Picture = pic;
                    }
                    u.AccType = "User";
                    // Any AccType bound from the form is overwritten just above, so sign-ups
                    // always become "User" accounts.
                    repo.save(u);
                    return RedirectToAction("Home_Page", "Home");
                }
            }
            return RedirectToAction("Signup", "User");
        }

    }
}
