/*
 * Base pair of unit and value, both strings and never parsed here, shared by the measure
 * subclasses.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class ModelUnitOfMeasureEntity
    {
        public string Unit { get; set; }
        public string Value { get; set; }
    }
}
