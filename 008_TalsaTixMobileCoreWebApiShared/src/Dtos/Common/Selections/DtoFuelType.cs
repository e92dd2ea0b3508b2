/*
 * A fuel type that adds nothing to the basic selection item it derives from.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoFuelType : DtoBasicSelectionItem
    {
    }
}
