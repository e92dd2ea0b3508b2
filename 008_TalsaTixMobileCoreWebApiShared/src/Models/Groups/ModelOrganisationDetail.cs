/*
 * Settable fields describing an organisation in full. They cover identity and parent, timezone,
 * account, currency as text and as a CurrencyType item, contact and data centre details, platform
 * settings, accepted terms time, a Features string map, and validation rules for VIN and fleet
 * numbers. The empty constructor leaves every reference property null.
 */
using System.Collections.Generic;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups
{
    public class ModelOrganisationDetail : ModelBase
    {
        public ModelOrganisationDetail()
        {
        }

        public long Id { get; set; }

        public long ParentId { get; set; }

        public string Name { get; set; }

        public string DefaultTimezone { get; set; }

        public string TalsaTixAccountNo { get; set; }

        public string Currency { get; set; }

        public ModelCurrencyTypeItem CurrencyType { get; set; }

        public string TaxNumber { get; set; }

        public string Country { get; set; }

        public string ContactNumber { get; set; }

        public string EmailAddress { get; set; }

        public string DataCentre { get; set; }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public bool Active { get; set; }

        public string EnvironmentName { get; set; }

        public TalsaTixPlatformType PlatformType { get; set; }

        public TalsaTixRsoType RsoType { get; set; }

        public ModelZonedDateTime AcceptedTermsDateTime { get; set; }

        /// <summary>
        /// The constructor does not create Features, so it is null until assigned, and lookups must
        /// check for that first.
        /// </summary>
        public Dictionary<string, string> Features { get; set; }

        public bool UseValidationValues { get; set; }

        public ModelValidation VinNumber { get; set; }

        public ModelValidation FleetNumber { get; set; }
    }
}
