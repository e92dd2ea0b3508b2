/*
 * Marks a unit-and-value pair as acceleration, adding nothing to its base.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class ModelAccelerationEntity : ModelUnitOfMeasureEntity
    {
    }
}
