/*
 * Ties the logging mobile client into the shared config-updated subscription by passing the client
 * and mediator to the base.
 */
using ValroLio.Logging.Api.Client;
using ValroLio.Reactive.Interfaces;
using ValroLio.Reactive.Subscriptions;

namespace ValroLio.Logging.Api.Client.Subscriptions
{
    class LoggingMobileClientConfigSubscriptions(ILoggingMobileClient client, IMediator mediator) : ConfigUpdatedSubscription(client, mediator);
}
