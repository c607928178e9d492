/*
 * A plain data class for one product, with settable properties only and no logic. It carries its
 * category both as CategoryId and as CategoryName, holds prices and Quantity as double and
 * OnSpecial as an int, not a bool.
 */
namespace sunlight.model
{
    public class Product
    {
        public int ProductId { get; set; }
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string ProductName { get; set; }
        public string Description { get; set; }
        public string AdminComment { get; set; }
        public string IconBig { get; set; }
        public string IconSmall { get; set; }
        public double Price { get; set; }
        public double SpecialPrice { get; set; }
        public int Hotness { get; set; }
        public int OnSpecial { get; set; }
        public string Specs1 { get; set; }
        public string Specs2 { get; set; }
        public string Desc1 { get; set; }
        public string Desc2 { get; set; }
        public double Quantity { get; set; }
    }
}
