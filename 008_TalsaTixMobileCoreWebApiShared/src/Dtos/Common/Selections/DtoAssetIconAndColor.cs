/*
 * Pairs the icon-name option list with the icon-colour option list; the constructor creates both
 * as empty lists, so callers can add items without null checks.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoAssetIconAndColor
    {
        public DtoAssetIconAndColor()
        {
            IconNameCollection = new List<DtoAssetIconName>();
            IconColorCollection = new List<DtoAssetIconColor>();
        }
        public IList<DtoAssetIconName> IconNameCollection { get; set; }
        public IList<DtoAssetIconColor> IconColorCollection { get; set; }
    }
}
