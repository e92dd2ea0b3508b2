/*
 * Marks a unit-and-value pair as an odometer reading, adding nothing to its base.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class ModelOdometerEntity : ModelUnitOfMeasureEntity
    {
    }
}
