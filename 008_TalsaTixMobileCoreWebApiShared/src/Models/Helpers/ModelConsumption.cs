/*
 * Reuses the value, unit and display text of ModelUnitOfMeasure and adds no members.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelConsumption : ModelUnitOfMeasure
    {
        public ModelConsumption()
        {
        }
    }
}
