/*
 * Ties the authentication API client into the shared config-updated subscription by passing the
 * client and mediator to the base.
 */
using ValroLio.Authentication.Api.Client;
using ValroLio.Reactive.Interfaces;
using ValroLio.Reactive.Subscriptions;

namespace ValroLio.Authentication.Api.Client.Subscription
{
    class AuthenticationClientConfigSubscription(IAuthenticationApiClient client, IMediator mediator) : ConfigUpdatedSubscription(client, mediator);
}
