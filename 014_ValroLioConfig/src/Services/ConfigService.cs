using System.Threading.Tasks;
using ValroLio.Config.Api.Client.Converters;
using ValroLio.Config.Api.Client.Interfaces;
using ValroLio.Config.Models;

namespace ValroLio.Config.Services
{
	/// <summary>
	/// Service implementation for managing Sollazo configuration and environment settings.
	/// </summary>
	internal class ConfigService : IConfigService
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigService"/> class.
		/// </summary>
		/// <param name="client">The API client for accessing configuration endpoints</param>
		public ConfigService(IConfigApiClient client)
		{
			Client = client;
		}

		/// <summary>
		/// Gets the API client for accessing configuration endpoints
		/// </summary>
		private IConfigApiClient Client { get; }

		/// <summary>
		/// Gets the current Sollazo services configuration for the specified environment.
		/// </summary>
		/// <param name="environment">The environment name to get configuration for</param>
		/// <returns>A task that represents the asynchronous operation, containing the current configuration</returns>
		public async Task<CurrentConfig> GetSollazoServicesByEnvironmentAsync(string environment)
		{
			var result = await Client.ConfigSettings.GetSollazoServicesByEnvironmentAsync(environment);

			// A null response passes through as null, which callers treat as no new configuration.
			if (result is null)
			{
				return null;
			}

			// The environment is taken from the request argument, not from the response, so the
			// stored config always names the environment that was asked for.
			return new CurrentConfig
			{
				AzureConfig = AzureConfigConverter.ToAzureConfig(result.AzureB2CConfig),
				Services = ServiceDefinitionsConverter.ToServiceDefinitions(result.Services),
				Environment = environment
			};
		}

		/// <summary>
		/// Gets the list of available environment names.
		/// </summary>
		/// <returns>A task that represents the asynchronous operation, containing an array of available environment names</returns>
		public async Task<string[]> GetAvailableEnvironmentsAsync()
		{
			// The result is passed through without null filtering; callers call Contains on it
			// directly.
			return await Client.ConfigSettings.GetAvailableEnvironmentsAsync();
		}
	}
}
