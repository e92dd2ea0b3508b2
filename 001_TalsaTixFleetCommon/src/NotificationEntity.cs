/*
 * Carries one notification: the asset and driver it concerns, the event name, the event time as
 * local and UTC ISO strings with a time zone short code, an image, a read flag, the organisation,
 * the registration and the rule type.
 */
namespace TalsaTix.Fleet.Common
{
    public class NotificationEntity
    {
        //Notification Rule Fields
        public string AssetDescription { get; set; }
        /// <summary>
        /// Ids here are strings, unlike the long ids on AssetEntity and DriverEntity.
        /// </summary>
        public string AssetId { get; set; }
        public string DriverId { get; set; }
        public string DriverName { get; set; }
        public string EmployeeNumber { get; set; }
        public string EventName { get; set; }        
        public string EventTimeIsoDTStr { get; set; }
        public string EventTimeTZShortCode { get; set; }
        public string EventTimeUtcIsoDTStr { get; set; }
        public string ImageUrl { get; set; }
        public bool IsRead { get; set; }
        public string NotificationId { get; set; }
        public string OrgName { get; set; }
        public string RegistrationNumber { get; set; }
        public string RuleType { get; set; }
    }
}
