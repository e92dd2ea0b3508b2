/*
 * Settings shared by API clients, and AppOptions.Validate requires every property to be set.
 */
using TalsaTix.Core.Retries;

namespace ValroLio.Core.Configuration
{
	public class ApiConfig
	{
		public string ApiIdentifier { get; set; }
		public Func<RetryStrategy> RetryStrategy { get; set; }
		public TalsaTix.Core.Serialization.ISerializer Serializer { get; set; }
		public TimeSpan Timeout { get; set; }
	}
}
