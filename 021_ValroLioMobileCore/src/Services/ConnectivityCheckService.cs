using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Mobile.Core.Services;

/// <summary>
/// Tries each URL of a check request in turn; any HTTP answer counts as a working internet
/// connection. The outcome is published as an InternetConnectionStateMessage.
/// </summary>
public class ConnectivityCheckService(IMediator mediator, ILogger<ConnectivityCheckService> logger) : IConnectivityCheckService
{
    private static readonly HttpClient Client = new() { Timeout = TimeSpan.FromSeconds(10) };

    public async Task RequestInternetConnectionCheckAsync(InternetConnectionCheckMessage e, CancellationToken cancellationToken)
    {
        var connected = false;
        foreach (var url in e.Urls ?? [])
        {
            try
            {
                using var response = await Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
                connected = true;
                break;
            }
            catch (Exception ex)
            {
                logger.LogWarning("Connection check of {url} failed: {message}", url, ex.Message);
            }
        }

        await mediator.PublishAsync(new InternetConnectionStateMessage(connected));
    }
}
