using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Session
{
    /// <summary>
    /// This is a DTO object that is used to return who the current logged in user is in the TalsaTix system. After a call to authentication.
    /// </summary>
    [Serializable]
    public class DtoSystemUser : DtoBase
    {
        /// <summary>
        /// The user profile returned after login. OrgSiteCollection always starts as an empty
        /// dictionary.
        /// </summary>
        public DtoSystemUser()
        {
            ConsumptionType = 0;
            MeasurementType = 0;

            // Key is the organisation and value is the sub-organisation, so there is at most one
            // sub-organisation for each organisation.
            OrgSiteCollection = new Dictionary<long, long>();
        }

        /// <summary>
        /// This is the user's numeric id in the system.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// This property returns the system users FirstName as defined in the TalsaTix system.
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// This property returns the system users LastName as defined in the TalsaTix system.
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// This property returns the system users Permission as defined in the TalsaTix system.
        /// </summary>
        public byte PermissionType { get; set; }
        /// <summary>
        /// This property returns the system users ConsumptionType as defined in the TalsaTix system.
        /// </summary>
        public byte ConsumptionType { get; set; }
        /// <summary>
        /// This property returns the system users MeasurementType as defined in the TalsaTix system.
        /// </summary>
        public byte MeasurementType { get; set; }

        /// <summary>
        /// This property returns the system users EmailAddress as defined in the TalsaTix system.
        /// </summary>
        public string EmailAddress { get; set; }
        /// <summary>
        /// This property returns the system users MobileNumber as defined in the TalsaTix system.
        /// </summary>
        public string MobileNumber { get; set; }
        /// <summary>
        /// This property returns the system users CountryCode as defined in the TalsaTix system.
        /// </summary>
        public string CountryCode { get; set; }
        /// <summary>
        /// This property returns the system users LanguageCode as defined in the TalsaTix system.
        /// </summary>
        public string LanguageCode { get; set; }
        /// <summary>
        /// This property returns the system users Password as defined in the TalsaTix system.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// This property returns the system users DisplayFormat as defined in the TalsaTix system.
        /// </summary>
        public string DisplayFormat { get; set; }
        /// <summary>
        /// This property returns the system users LocaleId as defined in the TalsaTix system.
        /// </summary>
        public int LocaleId { get; set; }
        /// <summary>
        /// This property returns the system users HasImage as defined in the TalsaTix system.
        /// </summary>
        public bool HasImage { get; set; }
        /// <summary>
        /// This property returns the system users TimeZoneId as defined in the TalsaTix system.
        /// </summary>
        public string TimeZoneId { get; set; }
        /// <summary>
        /// This property returns the system users LocalShortName as defined in the TalsaTix system.
        /// </summary>
        public string LocalShortName { get; set; }
        /// <summary>
        /// This property returns the system users MapRefreshRate as defined in the TalsaTix system.
        /// </summary>
        public int MapRefreshRate { get; set; }
        /// <summary>
        /// This property returns the system users ShowTimezoneAbbreviations as defined in the TalsaTix system.
        /// </summary>
        public bool ShowTimezoneAbbreviations { get; set; }
        /// <summary>
        /// This property returns a key/value pair that defined the organisation to sub organisation point afer a user has changed an org.
        /// </summary>
        public Dictionary<long, long> OrgSiteCollection { get; set; }
    }

}
