/*
 * Wraps one badge count, which starts at zero, in its own response type.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications
{
    [Serializable]
    public class DtoNotificationBadgeCount : DtoBase
    {
        public DtoNotificationBadgeCount()
        {
        }

        public Int32 BadgeCount { get; set; }

    }
}
