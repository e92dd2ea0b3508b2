/*
 * Holds a fuel type's integer id, name and selection flag for pick lists.
 */
namespace TalsaTix.Fleet.Common
{
    public class FuelTypeEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}
