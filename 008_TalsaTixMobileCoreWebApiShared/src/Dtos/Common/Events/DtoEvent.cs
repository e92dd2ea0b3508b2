/*
 * Describes one event definition for an organisation, with a Selected flag for client lists.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Events
{
    [Serializable]
    public class DtoEvent : DtoBase
    {
        public DtoEvent()
        {
        }

        public String Id { get; set; }
        public String OrgId { get; set; }
        public Byte AssetDeviceType { get; set; }
        public Byte Type { get; set; }
        public String Name { get; set; }
        public Boolean Selected { get; set; }
        /// <summary>
        /// Computed from Type, with no backing field or setter, so it always follows Type and
        /// cannot be assigned; a Type of zero makes it true.
        /// </summary>
        public Boolean IsDeviceEvent => Type == 0;
        public String DomainName { get; set; }
    }
}
