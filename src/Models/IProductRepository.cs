/*
 * Declares the product write operations: insert, update, and delete by id.
 */
using System.Web;

namespace ElectroMart.Models
{
    public interface IProductRepository
    {
        void save(Product p);
        void Modify(Product p);
        void delete(int id);
    }
}
