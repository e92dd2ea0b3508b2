/*
 * Holds a measurement unit's integer id, name and selection flag for pick lists.
 */
namespace TalsaTix.Fleet.Common
{
    public class MeasurementUnitTypeEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}
