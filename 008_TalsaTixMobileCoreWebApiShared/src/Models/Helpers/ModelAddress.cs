/*
 * Holds a postal address as six free-text fields, with no validation of its own.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    /// <summary>
    /// Postal address, the model of DtoAddress.
    /// </summary>
    public class ModelAddress : ModelBase
    {
        /// <summary>
        /// AddressLine2 stays null unless it is set.
        /// </summary>
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
    }
}
