/*
 * Time zone entry keyed by a string Id, with a Name and a DisplayName. As in DtoConfigGroup, the
 * parameterless constructor nulls all three and the three-argument constructor sets them directly.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoCountryTimeZone : DtoBase
    {
        public DtoCountryTimeZone() => Initialise();
        
        void Initialise()
        {
            Id = null;
            Name = null;
            DisplayName = null;
        }

        public DtoCountryTimeZone(string id, string name, string displayName)
        {
            Id = id;
            Name = name;
            DisplayName = displayName;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
