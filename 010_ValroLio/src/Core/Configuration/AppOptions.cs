/*
 * Application options with validation of the nested API settings, the application name and the
 * home page.
 */
using Microsoft.Extensions.Options;

namespace ValroLio.Core.Configuration
{
	public class AppOptions : IValidateOptions<AppOptions>
	{
		public ApiConfig ApiConfig { get; set; }
		public string ApplicationName { get; set; }
		public string HomePage { get; set; }

		/// <summary>
		/// Checks the passed options in order and returns the first failure, so only one problem is
		/// reported per call. For example, a missing ApiConfig stops before the name is checked. A
		/// zero Timeout fails, and empty strings fail just as nulls do.
		/// </summary>
		public ValidateOptionsResult Validate(string name, AppOptions options)
		{
			if (options.ApiConfig == null)
				return ValidateOptionsResult.Fail("ApiConfig not supplied");

			if (string.IsNullOrEmpty(options.ApiConfig.ApiIdentifier))
				return ValidateOptionsResult.Fail("ApiIdentifier not supplied");

			if (options.ApiConfig.RetryStrategy == null)
				return ValidateOptionsResult.Fail("RetryStrategy option not set");

			if (options.ApiConfig.Serializer == null)
				return ValidateOptionsResult.Fail("Serializer option not set");

			if (options.ApiConfig.Timeout == default)
				return ValidateOptionsResult.Fail("Timeout option not set");

			if (string.IsNullOrEmpty(options.ApplicationName))
				return ValidateOptionsResult.Fail("ApplicationName not supplied");

			if (string.IsNullOrEmpty(options.HomePage))
				return ValidateOptionsResult.Fail("HomePage not supplied");

			return ValidateOptionsResult.Success;
		}
	}
}
