/*
 * Provides the read side that both the mutable and immutable repositories inherit: checking
 * whether an entity exists and fetching one by its numeric ID. Both address GetDeleteApiUrl
 * followed by the ID in invariant-culture digits and pass a GET-request delegate to HttpRetries.
 * Exists uses ExecuteWithSuccessAsync to get a bool, and Get uses GetAsync<T> to get an entity
 * that may be null. As in the subclasses, long? correlation IDs run through token-free WithTrace
 * methods and string ones through a core that takes a token.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using TalsaTix.Core.Serialization;

namespace TalsaTix.Core.Clients {
	public abstract class ReadableRestRepository<T> : RestRepositoryBase where T : class {
		protected ReadableRestRepository(string routePrefix, string apiUrl, ISerializer serializer, Func<Retries.RetryStrategy> retryFactory, TimeSpan timeout) : base(routePrefix, apiUrl, serializer, retryFactory, timeout) { }

		protected ReadableRestRepository(string routePrefix, string apiUrl, ISerializer serializer, Func<Retries.RetryStrategy> retryFactory, TimeSpan timeout, HttpClient httpClient) : base(routePrefix, apiUrl, serializer, retryFactory, timeout, httpClient) { }

		protected ReadableRestRepository(string applicationName, string routePrefix, string apiUrl, ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries) : base(applicationName, routePrefix, apiUrl, serializer, httpClient, httpRetries) { }

		/// <summary>
		/// Omitting the correlation ID selects this long? form; the compiler records ExistsAsync in
		/// this file as the caller.
		/// </summary>
		public async Task<bool> ExistsAsync(long id, long? correlationId = null) => await this.ExistsWithTraceAsync(id, correlationId).ConfigureAwait(false);

		public async Task<bool> ExistsAsync(long id, string correlationId) => await this.ExistsAsync(id, default, correlationId).ConfigureAwait(false);

		/// <summary>
		/// The result is the bool from ExecuteWithSuccessAsync; how a reply maps to true or false
		/// is decided there, not here.
		/// </summary>
		public async Task<bool> ExistsAsync(long id, CancellationToken cancellationToken, string? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.HttpRetries.ExecuteWithSuccessAsync(() => this.NewGetRequest(GetDeleteApiUrl + id.ToString(CultureInfo.InvariantCulture), correlationId), cancellationToken, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		/// <summary>
		/// Same GET as ExistsAsync, sent through the overload that takes no cancellation token.
		/// </summary>
		public async Task<bool> ExistsWithTraceAsync(long id, long? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.HttpRetries.ExecuteWithSuccessAsync(() => this.NewGetRequest(GetDeleteApiUrl + id.ToString(CultureInfo.InvariantCulture), correlationId), callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		public async Task<bool> ExistsWithTraceAsync(long id, string correlationId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.ExistsAsync(id, default, correlationId, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		/// <summary>
		/// Returns T?, so a fetch may yield null instead of an entity; whether a missing entity
		/// gives null or an exception is up to HttpRetries.GetAsync.
		/// </summary>
		public async Task<T?> GetAsync(long id, long? correlationId = null) => await this.GetWithTraceAsync(id, correlationId).ConfigureAwait(false);

		public async Task<T?> GetAsync(long id, string correlationId) => await this.GetAsync(id, default, correlationId).ConfigureAwait(false);

		public async Task<T?> GetAsync(long id, CancellationToken cancellationToken, string? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.HttpRetries.GetAsync<T>(() => this.NewGetRequest(GetDeleteApiUrl + id.ToString(CultureInfo.InvariantCulture), correlationId), cancellationToken, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		/// <summary>
		/// Unlike the other long? WithTrace methods, correlationId here has no default, so direct
		/// callers must pass a value or null explicitly; GetAsync(id) still works because its own
		/// default supplies it.
		/// </summary>
		public async Task<T?> GetWithTraceAsync(long id, long? correlationId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.HttpRetries.GetAsync<T>(() => this.NewGetRequest(GetDeleteApiUrl + id.ToString(CultureInfo.InvariantCulture), correlationId), callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		public async Task<T?> GetWithTraceAsync(long id, string correlationId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.GetAsync(id, default, correlationId, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
	}
}
