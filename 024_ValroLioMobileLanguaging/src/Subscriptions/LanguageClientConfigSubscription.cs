/*
 * Feeds config updates to the language client through ConfigUpdatedSubscription, which casts the
 * client to ISharedApiClient.
 */
using ValroLio.Mobile.Languaging.Client;
using ValroLio.Reactive.Interfaces;
using ValroLio.Reactive.Subscriptions;

namespace ValroLio.Mobile.Languaging.Subscriptions
{
    class LanguageClientConfigSubscription(ILanguageClient client, IMediator mediator) : ConfigUpdatedSubscription(client, mediator);
}
