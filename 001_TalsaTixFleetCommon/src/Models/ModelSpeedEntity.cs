/*
 * Marks a unit-and-value pair as a speed measure, adding nothing to its base.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class ModelSpeedEntity : ModelUnitOfMeasureEntity
    {
    }
}
