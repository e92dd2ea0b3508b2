/*
 * A plain pair of a long Id and a Name. ModelCurrencyTypeItem inherits from it.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelBasicSelectionItem : ModelBase
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
