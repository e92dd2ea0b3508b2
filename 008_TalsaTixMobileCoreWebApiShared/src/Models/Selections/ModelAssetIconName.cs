/*
 * Holds one icon: a string Id, a name and the raw image bytes. Initialise sets all three to null,
 * the same as their defaults.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelAssetIconName : ModelBase
    {
        public ModelAssetIconName()
        {
            Initialise();
        }

        private void Initialise()
        {
            Id          = null;
            IconName    = null;
            IconData    = null;
        }

        public string Id { get; set; }
        public string IconName { get; set; }
        public byte[] IconData { get; set; }
    }
}
