/*
 * Holds an organisation's stored card payment details: the card holder's name, a masked card
 * number, the expiry month and year, the card type, and a billing address. Two flags cover
 * shipping to the billing address and an outdated billing address.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription
{
    public class ModelSubscriptionPaymentProfile : ModelBase
    {
        public long Id { get; set; }

        public long OrgId { get; set; }

        public ModelAddress BillingAddress { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MaskedCardNumber { get; set; }

        public int ExpirationMonth { get; set; }

        public int ExpirationYear { get; set; }

        public string CardType { get; set; }

        public bool UseBillingAddressForShippingAddress { get; set; }

        public bool BillingAddressOutdated { get; set; }
    }
}
