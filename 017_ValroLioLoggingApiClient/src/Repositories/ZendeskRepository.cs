/*
 * Maps each Zendesk ticket operation onto an HTTP request to the logging API: POST to create and
 * upload, GET to read and list, PUT to update and DELETE to remove. Each method joins ApiUrl,
 * RoutePrefix and a path with slashes. Path templates with {name} placeholders go to
 * ToQueryParameters together with a dictionary that maps each name to its value. A
 * request-building lambda is then passed to HttpRetries.GetAsync, which yields the typed result.
 * The constructor passes 'zendesk' to the base class.
 */
using ValroLio.Config.Api.Shared.Extensions;
using ValroLio.Logging.Api.Shared.Dto;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ValroLio.Logging.Api.Client.Interfaces;

namespace ValroLio.Logging.Api.Client.Repositories
{
    internal sealed class ZendeskRepository : RestRepositoryBase, IZendeskRepository
    {
        public ZendeskRepository(string apiUrl, string applicationName, ISerializer serializer, HttpClient httpClient,
            HttpRetries httpRetries) : base(applicationName, "zendesk", apiUrl, serializer, httpClient, httpRetries) {}

        public async Task<string> CreateTicketAsync(TicketCreateDto ticket)
        {
            // The empty last segment leaves a trailing slash, so tickets are created at
            // ApiUrl/RoutePrefix/ with nothing after it.
            var route = string.Join("/", ApiUrl, RoutePrefix, "");

            return await HttpRetries.GetAsync<string>(
                    () => NewPostRequest(route, ticket))
                .ConfigureAwait(false);
        }

        public async Task<string> DeleteTicketAsync(long ticketId)
        {
            // The ticket id is formatted into the dictionary by interpolation; an id of 123 maps
            // ticketId to '123' for the 'ticket/{ticketId}' template.
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "ticket/{ticketId}".ToQueryParameters(
                    new Dictionary<string, string>
                    {
                        {"ticketId", $"{ticketId}"}
                    }));

            // Sends a DELETE to the same ticket route that GetTicketAsync reads and
            // UpdateTicketAsync writes.
            return await HttpRetries.GetAsync<string>(
                    () => NewDeleteRequest(route))
                .ConfigureAwait(false);
        }

        public async Task<TicketGetDto> GetTicketAsync(long ticketId)
        {
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "ticket/{ticketId}".ToQueryParameters(
                    new Dictionary<string, string>
                    {
                        {"ticketId", $"{ticketId}"}
                    }));

            return await HttpRetries.GetAsync<TicketGetDto>(
                    () => NewGetRequest(route))
                .ConfigureAwait(false);
        }

        public async Task<IReadOnlyList<TicketGetDto>> GetTicketsByExternalIdAsync(long externalId, int page = 0, int pageSize = 0)
        {
            // All three values are always passed, so the defaults send 0 for page and pageSize.
            // For example, externalId 42, page 1 and pageSize 20 give the entries '42', '1' and
            // '20'.
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "externalId/{externalId}/page/{page}/pageSize/{pageSize}".ToQueryParameters(
                    new Dictionary<string, string>
                    {
                        {"externalId", $"{externalId}"},
                        {"page", $"{page}"},
                        {"pageSize", $"{pageSize}"}
                    }));

            return await HttpRetries.GetAsync<IReadOnlyList<TicketGetDto>>(
                    () => NewGetRequest(route))
                .ConfigureAwait(false);
        }

        public async Task<string> UpdateTicketAsync(long ticketId, TicketUpdateDto ticket)
        {
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "ticket/{ticketId}".ToQueryParameters(
                    new Dictionary<string, string>
                    {
                        {"ticketId", $"{ticketId}"}
                    }));

            // Sends a PUT to the ticket route with the update DTO as its body.
            return await HttpRetries.GetAsync<string>(
                    () => NewPutRequest(route, ticket))
                .ConfigureAwait(false);
        }

        public async Task<TicketUploadDto> UploadAttachmentAsync(string fileName, byte[] data)
        {
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "attachment");

            // The DTO is built once outside the lambda, so every request the factory creates
            // carries the same instance.
            var attachmentDto = new TicketAttachmentDto(fileName, data);

            // After wrapping the file name and bytes, this overload posts to the same attachment
            // route as the DTO overload below.
            return await HttpRetries.GetAsync<TicketUploadDto>(
                    () => NewPostRequest(route, attachmentDto))
                .ConfigureAwait(false);
        }

        public async Task<TicketUploadDto> UploadAttachmentAsync(TicketAttachmentDto attachmentDto)
        {
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "attachment");

            return await HttpRetries.GetAsync<TicketUploadDto>(
                    () => NewPostRequest(route, attachmentDto))
                .ConfigureAwait(false);
        }
    }
}
