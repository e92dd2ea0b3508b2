/*
 * Describes one icon colour with a string Id, a name and a hex value. Initialise sets all three to
 * null, which matches their defaults.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelAssetIconColor :ModelBase
    {
        public ModelAssetIconColor()
        {
            Initialise();
        }

        private void Initialise()
        {
            Id              = null;
            ColorName       = null;
            ColorHexValue   = null;
        }

        public string Id { get; set; }
        public string ColorName { get; set; }
        public string ColorHexValue { get; set; }
    }
}
