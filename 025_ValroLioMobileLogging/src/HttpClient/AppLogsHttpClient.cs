/*
 * Implements the client contract of Serilog's HTTP sink by handing each posted batch, read as
 * text, to the logging API client's AppLogsRepository. The request URI is never used.
 */
using Serilog.Events;
using Serilog.Formatting.Json;
using Serilog.Sinks.Http;
using System.Net;
using Microsoft.Extensions.Configuration;
using System.Text.Json;
using ValroLio.Logging.Api.Client;

namespace ValroLio.Mobile.Logging.HttpClient;

public class AppLogsHttpClient : IHttpClient
{
	private readonly Func<ILoggingMobileClient?> _clientFactory;
	private ILoggingMobileClient? _loggingMobileClient;

	public AppLogsHttpClient(ILoggingMobileClient? loggingMobileClient) :
		this(() => loggingMobileClient)
	{ }

	public AppLogsHttpClient(Func<ILoggingMobileClient?> clientFactory)
	{
		_clientFactory = clientFactory;
	}

	public async Task<System.Net.Http.HttpResponseMessage> PostAsync(string? requestUri, Stream? contentStream, CancellationToken cancellationToken)
	{
		// The client is cached after the first non-null result. While the factory keeps returning
		// null, it is retried on every post and the post throws.
		_loggingMobileClient ??= _clientFactory();
		if (_loggingMobileClient is null)
			throw new InvalidOperationException("Unable to resolve ILoggingMobileClient");
		if (_loggingMobileClient.AppLogsRepository is null)
			throw new InvalidOperationException("AppLogsRepository has not been initialized");

		using StreamReader streamReader = new(contentStream!);
		var content = await streamReader.ReadToEndAsync(cancellationToken);
		try
		{
			await _loggingMobileClient.AppLogsRepository.LogAsync(content);
		}
		catch (OperationCanceledException ex)
		{
			// Cancellation is rethrown as InvalidOperationException. Once LogAsync completes, the
			// method returns a 200 OK response.
			throw new InvalidOperationException("Http client has timed out", ex);
		}

		return new System.Net.Http.HttpResponseMessage(HttpStatusCode.OK);
	}

	public void Configure(IConfiguration configuration)
	{
	}

	public void Dispose()
	{
	}
}
