/*
 * Country with a string Id, Name, int DialingCode and CountryCode; Initialise clears the first
 * three, and CountryCode starts null by default.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoCountry : DtoBase
    {
        public DtoCountry() => Initialise();
        void Initialise()
        {
            Id = null;
            Name = null;
            DialingCode = 0;
        }
        public string Id { get; set; }
        public string Name { get; set; }
        public int DialingCode { get; set; }
        public string CountryCode { get; set; }
    }
}
