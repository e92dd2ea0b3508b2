/*
 * Feeds config updates to the vehicle inspection mobile client, which the base class casts to
 * ISharedApiClient.
 */
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.Reactive.Interfaces;
using ValroLio.Reactive.Subscriptions;

namespace ValroLio.VehicleInspection.Api.Client.Subscriptions
{
    class VehicleInspectionMobileClientConfigSubscriptions(IVehicleInspectionMobileClient client, IMediator mediator) : ConfigUpdatedSubscription(client, mediator);
}
