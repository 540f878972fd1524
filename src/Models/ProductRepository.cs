/*
 * Implements the product writes; each one opens and disposes its own Database1Entities3 context
 * and saves at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ElectroMart.Models
{
    public class ProductRepository : IProductRepository
    {
        public void save(Product p)
        {
            using (var d = new Database1Entities3())
            {
                d.Products.Add(p);
                d.SaveChanges();
            }
        }
        public void Modify(Product p)
        {
            using(var d = new Database1Entities3())
            {
                Product product = d.Products.Find(p.Id);
                if(product != null)
                {
                    // SetValues copies p's values onto the tracked row, so only changed columns
                    // are updated; an unknown Id is ignored.
                    d.Entry(product).CurrentValues.SetValues(p);
                    d.SaveChanges();
                }
            }
        }

        public void delete(int id)
        {
            using (var d = new Database1Entities3())
            {
                // First throws when no product has this id, and then nothing is removed.
                Product p = d.Products.Where(x => x.Id == id).First();
                d.Products.Remove(p);
                d.SaveChanges();
            }
        }
    }
}
