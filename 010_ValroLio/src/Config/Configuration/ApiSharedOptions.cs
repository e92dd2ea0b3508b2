/*
 * Supplies defaults and validation for a retry-strategy factory, serializer and timeout through
 * the Microsoft.Extensions.Options configure and validate hooks, and the attribute marks the type
 * obsolete, pointing to AppOptions.ApiConfig. Both hooks act on the options they are passed, not
 * on this instance. Configure fills only unset values, so Validate fails only if that step was
 * skipped or a value was cleared later.
 */
using System;
using ValroLio.Config.Constants;
using Microsoft.Extensions.Options;
using TalsaTix.Core.Retries;
using TalsaTix.Core.Serialization;
using TalsaTix.Core.Serialization.JsonText;

namespace ValroLio.Config.Configuration
{
	[Obsolete("Merged with AppOptions -> ApiConfig")]
    public class ApiSharedOptions : IConfigureOptions<ApiSharedOptions>, IValidateOptions<ApiSharedOptions>
    {
	    public Func<RetryStrategy> RetryStrategy { get; set; }
	    public ISerializer Serializer { get; set; }
	    public TimeSpan Timeout { get; set; }

		public void Configure(ApiSharedOptions options)
		{
			options.RetryStrategy = options.RetryStrategy ?? ConfigConstants.DefaultRetryStrategy;
			options.Serializer = options.Serializer ?? new JsonTextSerializer(false, true);
			// A zero timeout counts as unset, so TimeSpan.Zero becomes 20 seconds while 5 seconds
			// is kept.
			options.Timeout = options.Timeout == default ? TimeSpan.FromSeconds(20) : options.Timeout;
		}

		public ValidateOptionsResult Validate(string name, ApiSharedOptions options)
		{
			if (options.RetryStrategy == null)
				return ValidateOptionsResult.Fail("RetryStrategy option not set");

			if (options.Serializer == null)
				return ValidateOptionsResult.Fail("Serializer option not set");

			if (options.Timeout == default)
				return ValidateOptionsResult.Fail("Timeout option not set");
			
			return ValidateOptionsResult.Success;
		}
    }
}
