/*
 * A fuel type with a long Id and a Name. Initialise sets them to 0 and null, which are their
 * default values.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelFuelType : ModelBase
    {
        public ModelFuelType()
        {
            Initialise();
        }

        private void Initialise()
        {
            Id          = 0;
            Name        = null;
        }

        public long Id { get; set; }
        public string Name { get; set; }
    }
}
