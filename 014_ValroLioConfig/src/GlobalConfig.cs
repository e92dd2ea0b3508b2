using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ValroLio.Config.Constants;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Messages;
using ValroLio.Config.Models;
using ValroLio.Core.Configuration;
using ValroLio.Core.Extensions;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Reactive.Interfaces;
using Microsoft.Extensions.Logging;

namespace ValroLio.Config
{
	/// <summary>
	/// Manages global configuration settings for the application across all environments.
	/// Provides functionality to store, retrieve, and manage configuration data with change tracking.
	/// </summary>
	public class GlobalConfig : IGlobalConfig
	{
		/// <summary>
		/// The logger instance for logging configuration operations and events.
		/// </summary>
		private readonly ILogger<GlobalConfig> _logger;
		
		/// <summary>
		/// Service for managing user preferences and settings.
		/// </summary>
		private readonly IGlobalPreferences _global;
		
		/// <summary>
		/// Mediator for publishing and subscribing to application messages.
		/// </summary>
		private readonly IMediator _mediator;
		
		/// <summary>
		/// The application configuration options containing global project and environment settings.
		/// </summary>
		private readonly AppOptions _options;
		
		/// <summary>
		/// The key used to store configuration data in global preferences.
		/// </summary>
		private const string ConfigKey = "SharedConfig";

		/// <summary>
		/// The current configuration data loaded from storage.
		/// </summary>
		private CurrentConfig _currentConfig;

		/// <summary>
		/// Initializes a new instance of the <see cref="GlobalConfig"/> class.
		/// </summary>
		/// <param name="logger">The logger instance for logging configuration operations and events.</param>
		/// <param name="global">Service for accessing global user preferences and settings.</param>
		/// <param name="mediator">Mediator for publishing and subscribing to application messages.</param>
		/// <param name="options">The application configuration options containing global project and environment settings.</param>
		public GlobalConfig(ILogger<GlobalConfig> logger, IGlobalPreferences global, IMediator mediator, AppOptions options)
		{
			_logger = logger;
			_global = global;
			_mediator = mediator;
			_options = options;
		}

		#region Properties

		/// <summary>
		/// Gets the current configuration data. Will be null if no configuration has been loaded.
		/// </summary>
		public CurrentConfig Current => _currentConfig;

		/// <summary>
		/// Gets the application configuration options.
		/// </summary>
		public AppOptions Options => _options;

		/// <summary>
		/// Gets a value indicating whether the configuration has been successfully initialized and loaded.
		/// </summary>
		public bool Configured { get; private set; }

		/// <summary>
		/// Gets the current environment name, defaulting to "PROD" if not configured.
		/// </summary>
		public string Environment => _global.Get("ConfigEnvironment", "PROD");

		/// <summary>
		/// Gets a value indicating whether the configuration requires refresh based on expiration time.
		/// </summary>
		public bool RequiresRefresh => DateTime.UtcNow.Subtract(LastRefreshed).TotalHours > 6;

		/// <summary>
		/// Gets the hash value of the current configuration for change detection.
		/// </summary>
		public string CurrentHash => _currentConfig.CreateHash();

		/// <summary>
		/// Gets or sets the timestamp of the last configuration refresh.
		/// </summary>
		private DateTime LastRefreshed
		{
			// A missing stored value yields DateTime.MinValue, which makes RequiresRefresh true
			// until a save restamps it.
			get => _global.Get("LastRefresh", DateTime.MinValue);
			set => _global.Set("LastRefresh", value);
		}
		#endregion

		/// <summary>
		/// Changes the current environment and resets configuration data.
		/// </summary>
		/// <param name="environment">The name of the environment to change to.</param>
		public void ChangeEnvironment(string environment)
		{
			// Equal names return early so switching to the current environment keeps the cached
			// config and refresh time.
			if (environment == Environment)
			{
				return;
			}
			Reset(environment);
			_logger.LogDebug("Environment changed: {env}", environment);
		}

		/// <summary>
		/// Determines whether the current configuration is valid according to defined rules.
		/// </summary>
		/// <returns><c>true</c> if the configuration is valid; otherwise, <c>false</c>.</returns>
		public bool IsValid()
		{
			if (_currentConfig is null)
			{
				return false;
			}

			// Run all required validation rules
			var valid = false
				| !string.IsNullOrEmpty(_currentConfig.Environment)
				& _currentConfig.AzureConfig is not null && !string.IsNullOrEmpty(_currentConfig.AzureConfig.Tenant)
				& _currentConfig.Services is not null && _currentConfig.Services.Count > 0;

			// Configured is refreshed on every validation, so it tracks the last IsValid call
			// rather than the last load.
			Configured = valid;

			// Update required refresh state
			LastRefreshed = valid ? LastRefreshed : DateTime.MinValue;

			return valid;
		}
		/// <summary>
		/// Loads the configuration data asynchronously from preferences and publishes change notifications.
		/// </summary>
		/// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
		/// <returns>A task that represents the asynchronous operation.</returns>
		public async Task LoadConfigAsync(CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			// The options object is logged whole on every load through structured destructuring.
			_logger.LogInformation("Application Options: {@options}", _options);

			// Load configuration from preferences
			_currentConfig = _global.Get<CurrentConfig>(ConfigKey);

			// With nothing stored yet, no notification is published and Configured keeps its
			// previous value.
			if (_currentConfig is null)
			{
				return;
			}

			// Validate configuration
			if (!IsValid())
			{
				// An invalid stored config is still kept in memory, but listeners are not told
				// about it.
				return;
			}
			
			// Publish configuration update notification
			await PublishConfigUpdatedMessageAsync(Configured, cancellationToken);
		}

		/// <summary>
		/// Resets the configuration to null and sets the environment, clearing all stored data.
		/// </summary>
		/// <param name="environment">The environment name to set after reset.</param>
		public void Reset(string environment)
		{
			// Reset data
			_currentConfig = null;
			Configured = false;
			_global.Clear(ConfigKey);

			// Clear refresh state and set the environment
			LastRefreshed = DateTime.MinValue;
			// The environment is written last; Environment then reads this preference value,
			// falling back to PROD when absent.
			_global.Set("ConfigEnvironment", environment);
		}

		/// <summary>
		/// Saves the current configuration data asynchronously to preferences.
		/// </summary>
		/// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
		/// <returns>A task that represents the asynchronous operation.</returns>
		public Task SaveConfigAsync(CancellationToken cancellationToken)
		{
			// Saves whatever is held in memory, which may be null after a Reset.
			return SaveConfigAsync(_currentConfig, cancellationToken);
		}

		/// <summary>
		/// Saves the configuration data asynchronously to preferences.
		/// </summary>
		/// <param name="current">The configuration data to save.</param>
		/// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
		/// <returns>A task that represents the asynchronous operation.</returns>
		public Task SaveConfigAsync(CurrentConfig current, CancellationToken cancellationToken)
		{
			// Cancellation is only checked before any state changes; once past this point the save
			// always completes.
			cancellationToken.ThrowIfCancellationRequested();

			// Update last refresh time
			LastRefreshed = RequiresRefresh ? DateTime.UtcNow : LastRefreshed;

			// Save current configuration
			_global.Set(ConfigKey, current);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Attempts to retrieve the service endpoint for a given service name from the current configuration.
		/// </summary>
		/// <param name="key">The service name to search for. Cannot be null or empty.</param>
		/// <param name="value">When the method returns, contains the service endpoint URL if found; otherwise, null.</param>
		/// <returns><c>true</c> if the service is found; otherwise, <c>false</c>.</returns>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="key"/> is null or empty.</exception>
		public bool ServicesTryGet(string key, out string value)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentNullException(nameof(key));
			}

			// Set before the lookup so the out value is null on every false return.
			value = null;

			// A missing config or service list is treated as the service not being found.
			if (Current?.Services is not null && Current.Services.Any(x => x.Name == key))
			{
				// When several services share a name, the first match wins.
				value = Current.Services.FirstOrDefault(x => x.Name == key).Url;

				_logger.LogDebug("Found {key} with {value}", key, value);

				return true;
			}

			_logger.LogWarning("{key} not found", key);

			return false;
		}

		/// <summary>
		/// Updates the current configuration with new values and saves it to preferences.
		/// </summary>
		/// <param name="current">The new configuration data to save.</param>
		/// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
		/// <returns>A task that represents the asynchronous operation.</returns>
		public async Task UpdateCurrentConfigAsync(CurrentConfig current, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			// A null update is ignored so a failed fetch cannot erase the stored config.
			if (current is null)
			{
				return;
			}

			_currentConfig = current;

			// The save happens before the reload because LoadConfigAsync reads back from
			// preferences, not from memory.
			await SaveConfigAsync(cancellationToken);
			await LoadConfigAsync(cancellationToken);
		}

		/// <summary>
		/// Publishes a configuration updated message to notify other components of configuration changes.
		/// </summary>
		/// <param name="configured">A value indicating whether the configuration was successfully initialized and loaded.</param>
		/// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
		/// <returns>A task that represents the asynchronous operation.</returns>
		private async Task PublishConfigUpdatedMessageAsync(bool configured, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			// The flag carries the result of the validation just run in LoadConfigAsync.
			var message = new ConfigUpdatedMessage(configured);
			await _mediator.PublishAsync(message);
		}
	}
}
