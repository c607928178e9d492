/*
 * A plain data class for one category: settable properties only, no logic, with ParentId pointing
 * to another category by its number.
 */
namespace sunlight.model
{
    public class Category
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public int Sequence { get; set; }
        public int ParentId { get; set; }
        public string Indentor { get; set; }
        public int ProductCount { get; set; }
    }
}
