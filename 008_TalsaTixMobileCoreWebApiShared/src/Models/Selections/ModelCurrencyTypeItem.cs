/*
 * Adds Code, CurrencySymbol and CurrencyCode text to the long Id and Name inherited from
 * ModelBasicSelectionItem.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelCurrencyTypeItem : ModelBasicSelectionItem
    {
        public string Code { get; set; }
        public string CurrencySymbol { get; set; }
        public string CurrencyCode { get; set; }
    }
}
