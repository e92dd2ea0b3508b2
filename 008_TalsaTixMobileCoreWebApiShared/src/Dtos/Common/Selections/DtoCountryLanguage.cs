/*
 * Language entry with an int Id, a Name and a Code, which Initialise resets to 0, null and null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoCountryLanguage : DtoBase
    {
        public DtoCountryLanguage() => Initialise();

        void Initialise()
        {
            Id = 0;
            Name = null;
            Code = null;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
