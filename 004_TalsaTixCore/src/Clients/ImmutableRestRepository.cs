/*
 * Adds to the read-only repository two bulk queries that fetch entities for a list of IDs,
 * filtered by time. One query returns changes since a moment and the other covers a range between
 * two moments. Both send the serialized ID list as a POST body to GetDeleteApiUrl plus a timestamp
 * path, and give a request-building delegate to HttpRetries.GetAsync, which produces the List<T>.
 * Each public shape funnels into one full overload that checks the IDs and carries the token,
 * correlation ID and caller details.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using TalsaTix.Core.Serialization;
using TalsaTix.Core.Validation;

namespace TalsaTix.Core.Clients {
	public abstract class ImmutableRestRepository<T> : ReadableRestRepository<T> where T : class {
		protected ImmutableRestRepository(string routePrefix, string apiUrl, ISerializer serializer, Func<Retries.RetryStrategy> retryFactory, TimeSpan timeout) : base(routePrefix, apiUrl, serializer, retryFactory, timeout) { }

		protected ImmutableRestRepository(string routePrefix, string apiUrl, ISerializer serializer, Func<Retries.RetryStrategy> retryFactory, TimeSpan timeout, HttpClient httpClient) : base(routePrefix, apiUrl, serializer, retryFactory, timeout, httpClient) { }

		protected ImmutableRestRepository(string applicationName, string routePrefix, string apiUrl, ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries) : base(applicationName, routePrefix, apiUrl, serializer, httpClient, httpRetries) { }

		/// <summary>
		/// Passes no token and a null correlation ID; because the caller details are left to their
		/// defaults here, the compiler fills them with this method's own name, file and line rather
		/// than the outer caller's.
		/// </summary>
		public async Task<List<T>> GetSinceAsync(IList<long> entityIds, DateTime since) => await this.GetSinceAsync(entityIds, since, CancellationToken.None, null).ConfigureAwait(false);

		/// <summary>
		/// Forwards the outer caller's details unchanged, with an empty default cancellation token.
		/// </summary>
		public async Task<List<T>> GetSinceAsync(IList<long> entityIds, DateTime since, string correlationId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.GetSinceAsync(entityIds, since, default, correlationId, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		public async Task<List<T>> GetSinceAsync(IList<long> entityIds, DateTime since, CancellationToken cancellationToken, string? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) {
			// A null or empty ID list throws before any request is built, so the retry layer never
			// sees it.
			if (entityIds == null || entityIds.Count == 0) {
				throw new InvalidOperationException("Invalid entity IDs passed!");
			}
			// The delegate creates a new message and serializes the IDs afresh each time it is
			// invoked, so a repeated send gets its own HttpRequestMessage, which cannot be sent
			// twice.
			return await this.HttpRetries.GetAsync<List<T>>(() => {
				var byteArray = Serializer.SerializeToByteArray(entityIds);
				// POST is used so the ID list can travel in the body; the timestamp is appended
				// straight after GetDeleteApiUrl as fourteen invariant-culture digits from year to
				// second, so milliseconds are dropped and the DateTime's Kind is not converted.
				var request = new HttpRequestMessage(HttpMethod.Post, GetDeleteApiUrl + "since/" + since.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)) {
					Content = new ByteArrayContent(byteArray)
				};
				request.Content.Headers.ContentType = MediaTypeHeaderValue;
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue);
				// TryParseAdd skips a value it cannot parse instead of throwing; here it asks for
				// a gzip-compressed reply.
				request.Headers.AcceptEncoding.TryParseAdd("gzip");
				this.SetCustomHeaders(request, correlationId);
				return request;
			}, cancellationToken, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
		}
		/// <summary>
		/// Same as the token-free form, but forwards the outer caller's details.
		/// </summary>
		public async Task<List<T>> GetSinceWithTraceAsync(IList<long> entityIds, DateTime since, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.GetSinceAsync(entityIds, since, default, null, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		public async Task<List<T>> GetRangeAsync(IList<long> entityIds, DateTime from, DateTime to) => await this.GetRangeAsync(entityIds, from, to, CancellationToken.None, null).ConfigureAwait(false);

		public async Task<List<T>> GetRangeAsync(IList<long> entityIds, DateTime from, DateTime to, string correlationId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.GetRangeAsync(entityIds, from, to, default, correlationId, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		public async Task<List<T>> GetRangeAsync(IList<long> entityIds, DateTime from, DateTime to, CancellationToken cancellationToken, string? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) {
			if (entityIds == null || entityIds.Count == 0) {
				throw new InvalidOperationException("Invalid entity IDs passed!");
			}
			return await this.HttpRetries.GetAsync<List<T>>(() => {
				var byteArray = Serializer.SerializeToByteArray(entityIds);
				// Both bounds use the same fourteen-digit format under the invariant culture;
				// nothing here checks that from precedes to.
				var request = new HttpRequestMessage(HttpMethod.Post, FormattableString.Invariant($"{GetDeleteApiUrl}range/{from:yyyyMMddHHmmss}/{to:yyyyMMddHHmmss}")) {
					Content = new ByteArrayContent(byteArray)
				};
				request.Content.Headers.ContentType = MediaTypeHeaderValue;
				request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue);
				request.Headers.AcceptEncoding.TryParseAdd("gzip");
				this.SetCustomHeaders(request, correlationId);
				return request;
			}, cancellationToken, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
		}
		public async Task<List<T>> GetRangeWithTraceAsync(IList<long> entityIds, DateTime from, DateTime to, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.GetRangeAsync(entityIds, from, to, default, null, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
	}
}
