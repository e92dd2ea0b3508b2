/*
 * A measurement unit option with an integer Id and a Name. Initialise sets them to 0 and null,
 * which match the defaults.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelMeasurementUnitType : ModelBase
    {
        public ModelMeasurementUnitType()
        {
            Initialise();
        }

        private void Initialise()
        {
            Id          = 0;
            Name        = null;
        }
        
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
