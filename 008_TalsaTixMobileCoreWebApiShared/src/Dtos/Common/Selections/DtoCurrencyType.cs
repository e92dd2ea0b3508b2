/*
 * Currency entry that extends DtoBasicSelectionItem with Code, CurrencySymbol and CurrencyCode
 * strings, all of which start null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoCurrencyType : DtoBasicSelectionItem
    {
        public string Code { get; set; }
        public string CurrencySymbol { get; set; }
        public string CurrencyCode { get; set; }
        public DtoCurrencyType()
        {
        }
    }
}
