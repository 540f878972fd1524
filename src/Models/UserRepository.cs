/*
 * Inserts a user after replacing the password with a Crypto.HashPassword hash, so the caller's
 * object holds the hash afterwards.
 */
using System.Web;
using System.Web.Helpers;


namespace ElectroMart.Models
{
    public class UserRepository : IUserRepository
    {
        public void save(User u)
        {
            using (var d = new Database1Entities3())
            {
                u.Password = Crypto.HashPassword(u.Password);
                d.Users.Add(u);
                d.SaveChanges();
            }
        }
    }
}
