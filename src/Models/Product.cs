/*
 * Product entity; Entity Framework takes Id as its key, and Price holds whole numbers only.
 */
namespace ElectroMart.Models
{
    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public int Price { get; set; }
        public string Picture { get; set; }
    }
}
