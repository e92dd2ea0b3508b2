/*
 * Cost type that adds nothing to DtoBasicSelectionItem's Id and Name.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoCostType : DtoBasicSelectionItem
    {
        public DtoCostType()
        {
        }
    }
}
