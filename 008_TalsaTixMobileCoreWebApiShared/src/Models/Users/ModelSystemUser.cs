/*
 * A system user's profile: identity, names, contact details and password, permission type,
 * consumption and measurement preferences, country, language, locale, time zone, display options,
 * and a map from long keys to long values.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Users
{
    public class ModelSystemUser : ModelBase
    {
        public ModelSystemUser()
        {
            // Created empty, so adds and lookups on a new user's OrgSiteCollection work without a
            // null check.
            OrgSiteCollection = new Dictionary<long, long>();
        }

        public long Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public CoreEnums.SystemUserPermissionType PermissionType { get; set; }
        public CoreEnums.ConsumptionType ConsumptionType { get; set; }
        public CoreEnums.MeasurementType MeasurementType { get; set; }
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
        /// Dictionary keys are unique, so each key holds one value. Calling Add with a key that
        /// already exists throws, while the indexer overwrites the value.
        /// </summary>
        public Dictionary<long, long> OrgSiteCollection { get; set; }
    }
}
