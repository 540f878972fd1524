/*
 * Declares the single user write operation, which inserts a new user.
 */
using System.Web;

namespace ElectroMart.Models
{
    public interface IUserRepository
    {
        void save(User u);
    }
}
