/*
 * Uploads a media DTO to the remote API's "postmedia" route. It returns the MediaResultDto that
 * HttpRetries.GetAsync yields for the POST request built by NewPostRequest.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ValroLio.VehicleInspection.Api.Client.Interfaces;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;

namespace ValroLio.VehicleInspection.Api.Client.Repositories
{
    internal sealed class MediaRepository : RestRepositoryBase, IMediaRepository
    {
        private readonly ILogger<MediaRepository> _logger;
        public MediaRepository(ILogger<MediaRepository> logger, string apiUrl, string applicationName,
            ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "media", apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<MediaResultDto> PostMedia(MediaBaseDto mediaDto)
        {
            // The route has no placeholders, so it is joined straight from ApiUrl, RoutePrefix and
            // the literal segment without RouteBuilder.
            var route = string.Join("/", ApiUrl, RoutePrefix, "postmedia");
            _logger.LogDebug("Calling remote: {route}", route);

            return await HttpRetries.GetAsync<MediaResultDto>(() => NewPostRequest(route, mediaDto)).ConfigureAwait(false);
        }
    }
}
