/*
 * A consumption unit option with an integer Id and a Name. Initialise sets them to 0 and null, the
 * values they would hold anyway.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelConsumptionUnitType : ModelBase
    {
        public ModelConsumptionUnitType()
        {
            Initialise();
        }
        
        private void Initialise()
        {
            Id     = 0;
            Name   = null;
        }
        
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
