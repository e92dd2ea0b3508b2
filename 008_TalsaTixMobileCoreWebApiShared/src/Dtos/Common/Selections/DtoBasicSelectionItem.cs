/*
 * Minimal selection item with a long Id and a Name, both reset by Initialise; DtoCostType and
 * DtoCurrencyType inherit from it.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoBasicSelectionItem : DtoBase
    {
        public DtoBasicSelectionItem() => Initialise();

        void Initialise()
        {
            Id = 0;
            Name = null;
        }
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
