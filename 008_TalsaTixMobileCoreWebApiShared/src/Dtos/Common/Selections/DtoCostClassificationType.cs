/*
 * Cost classification with a long Id and a Name; Initialise sets Id to 0 and Name to null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoCostClassificationType : DtoBase
    {
        public DtoCostClassificationType() => Initialise();

        void Initialise()
        {
            Id = 0;
            Name = null;
        }
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
