/*
 * Marks a unit-and-value pair as a revving measure, adding nothing to its base.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class ModelRevvingEntity : ModelUnitOfMeasureEntity
    {
    }
}
