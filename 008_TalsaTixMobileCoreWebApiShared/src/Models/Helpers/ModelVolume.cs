/*
 * Reuses ModelUnitOfMeasure's value, unit and display text. The explicit base() call is the same
 * as the default.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelVolume : ModelUnitOfMeasure
    {
        public ModelVolume() : base()
        {
        }
    }
}
