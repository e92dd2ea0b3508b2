using Microsoft.Extensions.Logging;
using ValroLio.Config.Constants;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Mobile.Core.Services;

/// <summary>
/// Asks for an internet check (ConfigConstants.ValidationUrls) when started and on every device
/// connectivity change; each result updates the core context (IMediator) and is announced as a
/// ConnectivityStatusMessage (IMessageBroker).
/// </summary>
public class ConnectivityMonitorService(IMediator mediator, IMessageBroker messageBroker, ICoreContext context,
    ILogger<ConnectivityMonitorService> logger) : IConnectivityMonitorService
{
    private bool _configured;

    public Task ConfigureAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        if (!_configured)
        {
            Connectivity.Current.ConnectivityChanged += OnConnectivityChanged;
            _configured = true;
        }

        return Task.CompletedTask;
    }

    public Task StartMonitorAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        return RequestCheckAsync();
    }

    public async Task InternetStatusChangedAsync(InternetConnectionStateMessage e, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var hasConnection = Connectivity.Current.NetworkAccess == NetworkAccess.Internet;
        logger.LogInformation("Network access {access}, internet reachable {connected}", Connectivity.Current.NetworkAccess, e.IsConnected);

        // The context is updated first, so handlers of the status message read the new state.
        await mediator.PublishAsync(new CoreContextUpdateMessage(context.IsAuthenticated, e.IsConnected));
        await messageBroker.PublishAsync(new ConnectivityStatusMessage(hasConnection, e.IsConnected));
    }

    private async void OnConnectivityChanged(object? sender, ConnectivityChangedEventArgs e)
    {
        await RequestCheckAsync();
    }

    private Task RequestCheckAsync() =>
        mediator.PublishAsync(new InternetConnectionCheckMessage(ConfigConstants.ValidationUrls));
}
