/*
 * One statement event: an id, a creation time, a key string and a message.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    [Serializable]
    public class DtoSubscriptionStatementEvent : DtoBase
    {
        public long Id { get; set; }
        public DateTime DateCreated { get; set; }
        public string Key { get; set; }
        public string Message { get; set; }
    }
}
