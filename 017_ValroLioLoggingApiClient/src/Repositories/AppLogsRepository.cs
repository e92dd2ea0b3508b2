/*
 * Posts log entries to the app-logs endpoint. The three LogAsync overloads build the same route
 * and differ only in the body given to NewPostRequest: one DTO, a list of DTOs or a raw JSON
 * string. Unlike the other repositories, they call HttpRetries.ExecuteAsync and return no response
 * value. The constructor passes 'applogs' to the base class.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ValroLio.Logging.Api.Client.Interfaces;
using ValroLio.Logging.Api.Shared.Dto;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;

namespace ValroLio.Logging.Api.Client.Repositories
{
    public sealed class AppLogsRepository : RestRepositoryBase, IAppLogsRepository
    {
        public AppLogsRepository(string apiUrl, string applicationName, ISerializer serializer, HttpClient httpClient,
            HttpRetries httpRetries) : base(applicationName, "applogs", apiUrl, serializer, httpClient, httpRetries) {}

        public async Task LogAsync(LogEntryDto dto)
        {
            // Joins ApiUrl, RoutePrefix and 'log' with slashes; for an ApiUrl of 'api' and a
            // prefix of 'applogs' the route is 'api/applogs/log'.
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "log");

            // The request is built inside the lambda, so each call of the factory creates a new
            // request rather than reusing one.
            await HttpRetries.ExecuteAsync(
                    () => NewPostRequest(route, dto))
                .ConfigureAwait(false);
        }

        public async Task LogAsync(List<LogEntryDto> dto)
        {
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "log");

            await HttpRetries.ExecuteAsync(
                    () => NewPostRequest(route, dto))
                .ConfigureAwait(false);
        }

        public async Task LogAsync(string json)
        {
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "log");

            await HttpRetries.ExecuteAsync(
                    () => NewPostRequest(route, json))
                .ConfigureAwait(false);
        }
    }
}
