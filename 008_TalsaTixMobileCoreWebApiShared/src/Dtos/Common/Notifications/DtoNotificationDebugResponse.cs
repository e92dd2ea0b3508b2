/*
 * Returns a notification list together with twelve free-text debug fields. It has no constructor
 * and does not derive from DtoBase, so the list is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications
{
    [Serializable]
    public class DtoNotificationDebugResponse
    {
        public List<DtoNotification> NotificationList { get; set; }
        public String Debug01 { get; set; }
        public String Debug02 { get; set; }
        public String Debug03 { get; set; }
        public String Debug04 { get; set; }
        public String Debug05 { get; set; }
        public String Debug06 { get; set; }
        public String Debug07 { get; set; }
        public String Debug08 { get; set; }
        public String Debug09 { get; set; }
        public String Debug10 { get; set; }
        public String Debug11 { get; set; }
        public String Debug12 { get; set; }
    }
}
