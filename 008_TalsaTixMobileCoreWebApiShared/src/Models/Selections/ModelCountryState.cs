/*
 * A state with a string Id, a Name and an Abbreviation. Initialise sets all three to null, which
 * matches their defaults.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelCountryState : ModelBase
    {
        public ModelCountryState()
        {
            Initialise();
        }

        private void Initialise()
        {
            Id              = null;
            Name            = null;
            Abbreviation    = null;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }
}
