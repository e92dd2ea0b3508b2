/*
 * Configuration group with a string Id, Name and DisplayName. The parameterless constructor leaves
 * all three null, while the three-argument constructor assigns them directly without calling
 * Initialise.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoConfigGroup : DtoBase
    {
        public DtoConfigGroup() => Initialise();

        void Initialise()
        {
            Id = null;
            Name = null;
            DisplayName = null;
        }

        public DtoConfigGroup(string id, string name, string displayName)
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
