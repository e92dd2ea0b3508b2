/*
 * A time zone choice with a string Id, Name and DisplayName, and no offset. Initialise sets all
 * three to null, matching their defaults.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelCountryTimeZone : ModelBase
    {
        public ModelCountryTimeZone()
        {
            Initialise();
        }

        private void Initialise()
        {
            Id              = null;
            Name            = null;
            DisplayName     = null;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
