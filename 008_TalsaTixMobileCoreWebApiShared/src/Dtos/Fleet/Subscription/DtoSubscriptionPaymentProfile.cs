/*
 * Stored payment profile for an organisation: billing address, cardholder names, a masked card
 * number, expiry month and year, card type and two address flags.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    [Serializable]
    public class DtoSubscriptionPaymentProfile : DtoBase
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public DtoAddress BillingAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MaskedCardNumber { get; set; }
        /// <summary>
        /// Month and year are plain ints with no range check here, so values such as 13 are carried
        /// as given.
        /// </summary>
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public string CardType { get; set; }
        public bool UseBillingAddressForShippingAddress { get; set; }
        public bool BillingAddressOutdated { get; set; }
    }
}
