/*
 * Carries a postal address as six free-text fields. There is no constructor, so every field starts
 * null and none is checked.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoAddress : DtoBase
    {
        public String AddressLine1 { get; set; }
        public String AddressLine2 { get; set; }
        public String City { get; set; }
        public String Country { get; set; }
        public String State { get; set; }
        public String Zip { get; set; }
    }
}
