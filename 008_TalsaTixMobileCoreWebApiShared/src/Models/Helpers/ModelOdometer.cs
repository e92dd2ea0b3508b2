/*
 * A unit-of-measure reading. Its second constructor passes a numeric value and a unit to
 * ModelUnitOfMeasure to be stored as text.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelOdometer : ModelUnitOfMeasure
    {
        public ModelOdometer()
        {
        }

        public ModelOdometer(double value, string unit) : base(value, unit)
        {
        }
    }
}
