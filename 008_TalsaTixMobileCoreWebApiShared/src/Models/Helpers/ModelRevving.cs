/*
 * Reuses ModelUnitOfMeasure's value, unit and display text without additions.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelRevving : ModelUnitOfMeasure
    {
        public ModelRevving()
        {
        }
    }
}
