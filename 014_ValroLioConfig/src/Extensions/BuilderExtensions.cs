using ValroLio.Config.Api.Client.Interfaces;
using ValroLio.Config.Configuration;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Modules;
using ValroLio.Config.Services;
using ValroLio.Core.Configuration;
using ValroLio.Core.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace ValroLio.Config.Extensions
{
	/// <summary>
	/// Extensions to register services for configuration to <see cref="IServiceCollection" />.
	/// </summary>
	public static class BuilderExtensions
	{
		/// <summary>
		/// Registers configuration management services including ConfigManager, GlobalConfig, and module configuration.
		/// </summary>
		/// <param name="services">The <see cref="IServiceCollection"/> to add services to.</param>
		/// <returns>The <see cref="IServiceCollection"/> so that additional calls can be chained.</returns>
		public static IServiceCollection RegisterConfig(this IServiceCollection services)
		{
			// Configure manager options
			services.ConfigureOptions<ConfigManagerOptions>();

			// Register options validators
			services.AddTransient<IValidateOptions<AppOptions>, AppOptions>();
			// The options types validate themselves, so each one is registered as its own
			// validator.
			services.AddTransient<IValidateOptions<ConfigManagerOptions>, ConfigManagerOptions>();
			
			// Register resolved option values
			// AppOptions contains global project and environment settings that are referenced throughout applications
			services.AddSingleton(provider => provider.GetRequiredService<IOptions<ConfigManagerOptions>>().Value);
			// Resolving Value here runs the registered validators once, and the validated instance
			// is then shared as a singleton.
			services.AddSingleton(provider => provider.GetRequiredService<IOptions<AppOptions>>().Value);
			
			// Register core configuration services as singletons
			// ConfigManager handles environment changes and service configuration
			// GlobalConfig manages configuration storage and access across environments
			services.AddSingleton<IConfigService, ConfigService>();
			// GlobalConfig holds the in-memory config, so a single instance keeps every consumer
			// on the same state.
			services.AddSingleton<IGlobalConfig, GlobalConfig>();
			// ConfigManager is transient but stateless; all state lives in the singleton
			// GlobalConfig, so each instance sees the same configuration.
			services.AddTransient<IConfigManager, ConfigManager>();
			
			// Register module marker for configuration module
			services.AddSingleton<IModuleMarker, ConfigModule>();
			
			// Returned for call chaining.
			return services;
		}
	}
}
