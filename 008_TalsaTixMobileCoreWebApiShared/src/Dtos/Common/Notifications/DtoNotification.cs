/*
 * Describes one delivered notification: the event, asset, driver and organisation it concerns,
 * plus its rule type, read state and times.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications
{
    [Serializable]
    public class DtoNotification : DtoBase
    {
        public DtoNotification()
        {
        }

        public String NotificationId { get; set; }
        public String EventName { get; set; }
        public String AssetDescription { get; set; }
        public String RegistrationNumber { get; set; }
        public Int64 OrgId { get; set; }
        public String OrgName { get; set; }
        /// <summary>
        /// Asset and driver ids are strings here, while OrgId is numeric.
        /// </summary>
        public String AssetId { get; set; }
        public String DriverId { get; set; }
        public String DriverName { get; set; }
        public DtoZonedDateTime EventTime { get; set; }
        public String ImageUrl { get; set; }
        public CoreEnums.NotificationRuleType RuleType { get; set; }
        public Boolean IsRead { get; set; }
        public String EmployeeNumber { get; set; }
        /// <summary>
        /// A plain DateTime with no zone data, unlike EventTime, which uses the zoned type.
        /// </summary>
        public DateTime CreatedUtcTime { get; set; }

    }
}
