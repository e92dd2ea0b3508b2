/*
 * A language option with an integer Id, a Code and a Name. Initialise resets only Id and Name,
 * leaving Code at its null default.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelCountryLanguage : ModelBase
    {
        public ModelCountryLanguage()
        {
            Initialise();
        }
        
        private void Initialise()
        {
            Id   = 0;
            Name = null;
        }

        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
