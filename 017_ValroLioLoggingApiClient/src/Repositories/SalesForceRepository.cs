/*
 * Posts SalesForce cases and case attachments to the logging API and returns the response as a
 * string through HttpRetries.GetAsync. The constructor passes 'salesforce' to the base class.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ValroLio.Logging.Api.Client.Interfaces;
using ValroLio.Logging.Api.Shared.Dto;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;

namespace ValroLio.Logging.Api.Client.Repositories
{
    internal sealed class SalesForceRepository : RestRepositoryBase, ISalesForceRepository
    {
        public SalesForceRepository(string apiUrl, string applicationName, ISerializer serializer, HttpClient httpClient,
            HttpRetries httpRetries) : base(applicationName, "salesforce", apiUrl, serializer, httpClient, httpRetries) {}

        public async Task<string> CreateCaseAsync(CaseDto caseDto)
        {
            // The route is ApiUrl/RoutePrefix/case, and the case DTO is the POST body of a request
            // built anew each time the lambda runs.
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "case");

            return await HttpRetries.GetAsync<string>(
                    () => NewPostRequest(route, caseDto))
                .ConfigureAwait(false);
        }
        public async Task<string> UploadAttachmentAsync(CaseAttachmentDto attachmentDto)
        {
            // Follows the same pattern as CreateCaseAsync, but the route ends in 'attachment' and
            // the attachment DTO is the body.
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "attachment");

            return await HttpRetries.GetAsync<string>(
                    () => NewPostRequest(route, attachmentDto))
                .ConfigureAwait(false);
        }
    }
}
