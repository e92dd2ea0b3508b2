/*
 * Wraps a list of notifications with twelve free-form debug strings. It does not derive from
 * ModelBase and has no constructor, so NotificationList stays null until it is assigned.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications
{
    public class ModelNotificationDebugResponse
    {
        public List<ModelNotification> NotificationList { get; set; }

        /// <summary>
        /// The debug fields carry no meaning in this class; each is an untyped string whose content
        /// is set by the sender.
        /// </summary>
        public string Debug01 { get; set; }

        public string Debug02 { get; set; }

        public string Debug03 { get; set; }

        public string Debug04 { get; set; }

        public string Debug05 { get; set; }

        public string Debug06 { get; set; }

        public string Debug07 { get; set; }

        public string Debug08 { get; set; }

        public string Debug09 { get; set; }

        public string Debug10 { get; set; }

        public string Debug11 { get; set; }

        public string Debug12 { get; set; }
    }
}
