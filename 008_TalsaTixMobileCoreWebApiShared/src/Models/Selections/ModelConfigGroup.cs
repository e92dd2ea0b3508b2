/*
 * A config group with a string Id, Name and DisplayName. Initialise sets all three to null, which
 * they already hold by default.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelConfigGroup : ModelBase
    {
        public ModelConfigGroup()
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
