/*
 * Holds a user's profile, preferences and credentials, along with a dictionary of long pairs held
 * in OrgSiteCollection.
 */
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Users
{
    public class ModelCyroNexSystemUser : ModelBase
    {
        public ModelCyroNexSystemUser()
        {
            // Created empty so callers can add entries right away; only the other reference-type
            // properties start as null.
            OrgSiteCollection = new Dictionary<long, long>();
        }

        public long Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public SystemUserPermissionType PermissionType { get; set; }

        public ConsumptionType ConsumptionType { get; set; }

        public MeasurementType MeasurementType { get; set; }

        public string EmailAddress { get; set; }

        public string MobileNumber { get; set; }

        public string CountryCode { get; set; }

        public string LanguageCode { get; set; }

        public string Password { get; set; }

        public string DisplayFormat { get; set; }

        public string TimeZone { get; set; }

        public int LocaleId { get; set; }

        public bool HasImage { get; set; }

        public string LocalShortName { get; set; }

        public int MapRefreshRate { get; set; }

        public bool ShowTimezoneAbbreviations { get; set; }

        /// <summary>
        /// The setter is public, so a caller can still replace this dictionary with null after
        /// construction.
        /// </summary>
        public Dictionary<long, long> OrgSiteCollection { get; set; }
    }
}
