using System.Web;


namespace ElectroMart.Models
{
    public class UserRepository : IUserRepository
    {
        public void save(User u)
        {
            using (var d = new Database1Entities3())
            {
                d.Users.Add(u);
                d.SaveChanges();
            }
        }
    }
}
