using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValroLio.Config.Exceptions;
using ValroLio.Config.Interfaces;
using ValroLio.Core.Extensions;
using Microsoft.Extensions.Logging;
using IConfigService = ValroLio.Config.Api.Client.Interfaces.IConfigService;

namespace ValroLio.Config
{
	/// <summary>
	/// Manages application configuration settings, handling environment changes and service configuration.
	/// Provides functionality to check, update, and load configuration settings based on the current environment.
	/// </summary>
	public class ConfigManager : IConfigManager
	{
		/// <summary>
		/// The logger instance for logging configuration manager operations and events.
		/// </summary>
		private readonly ILogger<ConfigManager> _logger;
		
		/// <summary>
		/// Service for managing configuration settings.
		/// </summary>
		private readonly IConfigService _service;
		
		/// <summary>
		/// Service for accessing global configuration.
		/// </summary>
		private readonly IGlobalConfig _global;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigManager"/> class.
		/// </summary>
		/// <param name="logger">The logger instance for logging manager operations and events.</param>
		/// <param name="service">The configuration service for accessing API configuration endpoints.</param>
		/// <param name="config">The global configuration service for managing local configuration data.</param>
		public ConfigManager(ILogger<ConfigManager> logger, IConfigService service, IGlobalConfig config)
		{
			_logger = logger;
			_service = service;
			_global = config;
		}

		/// <summary>
		/// Gets the current environment name.
		/// </summary>
		public string Environment => _global.Environment;

		/// <summary>
		/// Changes the current environment to the specified environment name.
		/// </summary>
		/// <param name="environment">The name of the environment to change to.</param>
		/// <returns>A task that represents the asynchronous operation.</returns>
		public Task ChangeEnvironmentAsync(string environment)
		{
			// The comparison here duplicates the guard inside ChangeEnvironment; either one alone
			// prevents an equal name from wiping the cache.
			if (environment != _global.Environment)
			{
				_global.ChangeEnvironment(environment);
			}
			return Task.CompletedTask;
		}

		/// <summary>
		/// Checks the current environment configuration and updates it if necessary.
		/// </summary>
		/// <param name="isOnline">Indicates whether the device is currently online. Defaults to true.</param>
		/// <returns>A task that represents the asynchronous operation. The task result contains true if the environment configuration is valid, false otherwise.</returns>
		public async Task<bool> CheckCurrentEnvironmentAsync(bool isOnline = true)
		{
			// The whole check runs on a pool thread so callers on the UI thread never block on
			// preference reads or network calls.
			return await Task.Run(async () =>
			{
				try
				{
					// Load the latest configuration
					await _global.LoadConfigAsync(CancellationToken.None);

					// Check if the current configuration is valid
					var valid = _global.IsValid();

					// If offline, throw if config is invalid
					if (!isOnline && !valid)
					{
						// Offline with no usable cached config is treated as fatal; the throw is
						// caught below and routed through the exception handler.
						ConfigApiUnavailableException.ThrowIfUnavailable();
					}

					_logger.LogInformation("Refresh state: {refresh}", _global.RequiresRefresh);
					_logger.LogInformation("Online state: {online}", isOnline);

					// If offline or config is valid and does not require refresh, return validity status
					if (!isOnline || (!_global.RequiresRefresh && valid))
					{
						return valid;
					}

					// Get list of available environments
					var available = await _service.GetAvailableEnvironmentsAsync();

					// Verify system environment exists in the allowed list
					if (available.Contains(_global.Environment))
					{
						// Only membership is checked here; the actual config download is left to
						// LoadCurrentEnvironmentAsync.
						return true;
					}

					// Revert to PROD environment if current environment is invalid
					if (_global.Environment != "PROD")
					{
						// Resetting clears the cached config, so the recursive call starts from an
						// empty config for PROD.
						_logger.LogWarning("Resetting to {default} due to {env} not found", "PROD", _global.Environment);

						// Force environment to PROD
						_global.Reset("PROD");

						// Re-check
						return await CheckCurrentEnvironmentAsync(isOnline);
					}

					// Reached only when PROD itself is missing from the remote list, which stops
					// the recursion from looping.
					throw new InvalidDataException();
				}
				catch (Exception ex)
				{
					// Every failure, including the offline throw above, ends here; the result is
					// whatever the cached config is still worth.
					ConfigExceptionManager.HandleException(_global.Environment, _global.IsValid(), ex);
					return _global.IsValid();
				}
			});
		}

		/// <summary>
		/// Gets the list of available environment names.
		/// </summary>
		/// <returns>A task that represents the asynchronous operation. The task result contains an array of available environment names.</returns>
		public async Task<string[]> GetAvailableEnvironmentsAsync()
		{
			return await Task.Run(async () =>
			{
				return await _service.GetAvailableEnvironmentsAsync();
			});
		}

		/// <summary>
		/// Loads the current environment configuration.
		/// </summary>
		/// <param name="isOnline">Indicates whether the device is currently online. Defaults to true.</param>
		/// <returns>A task that represents the asynchronous operation. The task result contains true if the configuration was loaded successfully, false otherwise.</returns>
		public async Task<bool> LoadCurrentEnvironmentAsync(bool isOnline = true)
		{
			return await Task.Run(async () =>
			{
				// If offline, references to global config will be used
				if (!isOnline)
				{
					// Offline, the cached config is reported as is, even when it is past its
					// refresh window.
					return _global.IsValid();
				}

				try
				{
					// Retrieve current configuration for the environment
					var latest = await _service.GetSollazoServicesByEnvironmentAsync(_global.Environment);

					// A null result from the service leaves the cached config untouched.
					if (latest is not null)
					{
						// Check for configuration drift
						if (_global.CurrentHash != latest.CreateHash() || _global.RequiresRefresh)
						{
							// Update local configuration and reload
							await _global.SaveConfigAsync(latest, CancellationToken.None);
							// Reloading after the save revalidates and publishes the update
							// notification to listeners.
							await _global.LoadConfigAsync(CancellationToken.None);
						}
					}

					// Verify loaded configuration is valid
					return _global.IsValid();
				}
				catch (Exception ex)
				{
					ConfigExceptionManager.HandleException(_global.Environment, _global.IsValid(), ex);
					return _global.IsValid();
				}
			});
		}

		/// <summary>
		/// Attempts to retrieve the URL for a service.
		/// </summary>
		/// <param name="key">The service name.</param>
		/// <param name="url">When successful, contains the service endpoint URL.</param>
		/// <returns>True if successful, false otherwise.</returns>
		public bool ServiceTryGet(string key, out string url)
		{
			// Delegates to GlobalConfig, which throws on a null or empty key.
			return _global.ServicesTryGet(key, out url);
		}
	}
}
