/*
 * Adds create, bulk-create, update and delete calls to the readable repository. Each call goes
 * through HttpRetries.ExecuteAsync with a delegate that builds a new request whenever it is
 * invoked. Every operation comes in two families keyed by the type of correlation ID. The long?
 * forms go through a WithTrace method that uses the ExecuteAsync overload without a cancellation
 * token, while the string forms converge on a method that takes a token. Entities are validated
 * once, before the retry call, so invalid input fails without any request; deletes take only an ID
 * and are not validated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using TalsaTix.Core.Serialization;
using TalsaTix.Core.Validation;

namespace TalsaTix.Core.Clients {
	public abstract class MutableRestRepository<T> : ReadableRestRepository<T> where T : class {
		protected MutableRestRepository(string routePrefix, string apiUrl, ISerializer serializer, Func<Retries.RetryStrategy> retryFactory, TimeSpan timeout) : base(routePrefix, apiUrl, serializer, retryFactory, timeout) { }

		protected MutableRestRepository(string routePrefix, string apiUrl, ISerializer serializer, Func<Retries.RetryStrategy> retryFactory, TimeSpan timeout, HttpClient httpClient) : base(routePrefix, apiUrl, serializer, retryFactory, timeout, httpClient) { }

		protected MutableRestRepository(string applicationName, string routePrefix, string apiUrl, ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries) : base(applicationName, routePrefix, apiUrl, serializer, httpClient, httpRetries) { }

		/// <summary>
		/// Omitting the correlation ID selects this long? form; its caller details are filled with
		/// AddAsync and this file, not with the outer caller.
		/// </summary>
		public async Task AddAsync(T entity, long? correlationId = null) => await this.AddWithTraceAsync(entity, correlationId).ConfigureAwait(false);

		public async Task AddAsync(T entity, string correlationId) => await this.AddAsync(entity, default, correlationId).ConfigureAwait(false);

		/// <summary>
		/// Token-taking core for the string family; the other string forms pass default for the
		/// token and forward their caller details.
		/// </summary>
		public async Task AddAsync(T entity, CancellationToken cancellationToken, string? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) {
			Validator.ValidateEntity(entity);
			// The single entity is wrapped in a one-element array, so it posts to PostPutApiUrl
			// with the same collection-shaped body that AddRangeAsync sends.
			await this.HttpRetries.ExecuteAsync(() => this.NewPostRequest(PostPutApiUrl, new[] { entity }, correlationId), cancellationToken, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
		}
		/// <summary>
		/// Core for the long? family: it repeats the validation and request of AddAsync but calls
		/// the ExecuteAsync overload that takes no token, so nothing here can cancel it.
		/// </summary>
		public async Task AddWithTraceAsync(T entity, long? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) {
			Validator.ValidateEntity(entity);
			await this.HttpRetries.ExecuteAsync(() => this.NewPostRequest(PostPutApiUrl, new[] { entity }, correlationId), callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
		}

		public async Task AddWithTraceAsync(T entity, string correlationId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.AddAsync(entity, default, correlationId, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		/// <summary>
		/// As with AddAsync, omitting the correlation ID picks this long? form, and the recorded
		/// caller is this method.
		/// </summary>
		public async Task AddRangeAsync(IList<T> entities, long? correlationId = null) => await this.AddRangeWithTraceAsync(entities, correlationId).ConfigureAwait(false);

		public async Task AddRangeAsync(IList<T> entities, string correlationId) => await this.AddRangeAsync(entities, default, correlationId).ConfigureAwait(false);

		public async Task AddRangeAsync(IList<T> entities, CancellationToken cancellationToken, string? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) {
			// ValidateEntities checks the whole list once, before the retry call; each attempt
			// then posts it to the same endpoint that single adds use.
			Validator.ValidateEntities(entities);
			await this.HttpRetries.ExecuteAsync(() => this.NewPostRequest(PostPutApiUrl, entities, correlationId), cancellationToken, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
		}
		public async Task AddRangeWithTraceAsync(IList<T> entities, long? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) {
			Validator.ValidateEntities(entities);
			await this.HttpRetries.ExecuteAsync(() => this.NewPostRequest(PostPutApiUrl, entities, correlationId), callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
		}

		public async Task AddRangeWithTraceAsync(IList<T> entities, string correlationId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.AddRangeAsync(entities, default, correlationId, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		public async Task UpdateAsync(T entity, long? correlationId = null) => await this.UpdateWithTraceAsync(entity, correlationId).ConfigureAwait(false);

		public async Task UpdateAsync(T entity, string correlationId) => await this.UpdateAsync(entity, default, correlationId).ConfigureAwait(false);

		public async Task UpdateAsync(T entity, CancellationToken cancellationToken, string? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) {
			Validator.ValidateEntity(entity);
			// Update uses PUT on the same PostPutApiUrl as add, but sends the bare entity rather
			// than an array.
			await this.HttpRetries.ExecuteAsync(() => this.NewPutRequest(PostPutApiUrl, entity, correlationId), cancellationToken, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
		}

		/// <summary>
		/// Long? core for updates; like the other long? WithTrace methods, it validates the entity
		/// itself instead of forwarding to the token-taking core.
		/// </summary>
		public async Task UpdateWithTraceAsync(T entity, long? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) {
			Validator.ValidateEntity(entity);
			await this.HttpRetries.ExecuteAsync(() => this.NewPutRequest(PostPutApiUrl, entity, correlationId), callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
		}

		/// <summary>
		/// The string form reaches the token-taking UpdateAsync with an empty token and keeps the
		/// outer caller's details.
		/// </summary>
		public async Task UpdateWithTraceAsync(T entity, string correlationId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.UpdateAsync(entity, default, correlationId, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		public async Task DeleteAsync(long id, long? correlationId = null) => await this.DeleteWithTraceAsync(id, correlationId).ConfigureAwait(false);

		public async Task DeleteAsync(long id, string correlationId) => await this.DeleteAsync(id, default, correlationId).ConfigureAwait(false);

		/// <summary>
		/// Deletes are not validated: any long is accepted and appended as invariant-culture
		/// digits, so id 42 targets GetDeleteApiUrl + "42" and -7 targets GetDeleteApiUrl + "-7"
		/// whatever the thread's culture.
		/// </summary>
		public async Task DeleteAsync(long id, CancellationToken cancellationToken, string? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.HttpRetries.ExecuteAsync(() => this.NewDeleteRequest(GetDeleteApiUrl + id.ToString(CultureInfo.InvariantCulture), correlationId), cancellationToken, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		/// <summary>
		/// Same URL as DeleteAsync, but sent through the token-free ExecuteAsync with a long?
		/// correlation ID.
		/// </summary>
		public async Task DeleteWithTraceAsync(long id, long? correlationId = null, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.HttpRetries.ExecuteAsync(() => this.NewDeleteRequest(GetDeleteApiUrl + id.ToString(CultureInfo.InvariantCulture), correlationId), callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);

		/// <summary>
		/// The string form forwards to the token-taking DeleteAsync with an empty token, keeping
		/// the outer caller's details.
		/// </summary>
		public async Task DeleteWithTraceAsync(long id, string correlationId, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0) => await this.DeleteAsync(id, default, correlationId, callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
	}
}
