/*
 * Bundles the icon names and icon colours as two lists. The constructor creates both empty, so
 * neither starts null.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelAssetIconAndColor
    {
        public ModelAssetIconAndColor()
        {
            IconNameCollection = new List<ModelAssetIconName>();
            IconColorCollection = new List<ModelAssetIconColor>();
        }

        public IList<ModelAssetIconName> IconNameCollection { get; set; }
        public IList<ModelAssetIconColor> IconColorCollection { get; set; }
    }
}
