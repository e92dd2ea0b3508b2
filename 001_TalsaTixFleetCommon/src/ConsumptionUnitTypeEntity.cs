/*
 * Holds an integer id and a name with a selection flag for choosing a unit.
 */
namespace TalsaTix.Fleet.Common
{
    public class ConsumptionUnitTypeEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Selected { get; set; }
    }
}
