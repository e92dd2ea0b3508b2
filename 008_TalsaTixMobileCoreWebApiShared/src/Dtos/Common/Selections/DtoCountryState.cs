using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    /// <summary>
    /// In english speaking countries, a State is a type of local Government representing a state.
    /// eg: Queensland, NSW, Victoria is a basic States in Australia. 
    /// eg: Texas and Alabama are States which are part of the USA.
    /// </summary>
    [Serializable]
    public class DtoCountryState : DtoBase
    {
        /// <summary>
        /// Id 0 and null Name and Abbreviation mean the state is not set.
        /// </summary>
        public DtoCountryState() => Initialise();

        void Initialise()
        {
            Id = 0;
            Name = null;
            Abbreviation = null;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }
}
