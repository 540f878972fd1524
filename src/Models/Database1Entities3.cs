/*
 * Entity Framework context that reads its connection string from the config entry named
 * Database1Entities3 and exposes users and products.
 */
using System.Data.Entity;

namespace ElectroMart.Models
{
    public class Database1Entities3 : DbContext
    {
        public Database1Entities3() : base("name=Database1Entities3")
        {
        }

        public DbSet<User> Users { get; set; }
        public DbSet<Product> Products { get; set; }
    }
}
