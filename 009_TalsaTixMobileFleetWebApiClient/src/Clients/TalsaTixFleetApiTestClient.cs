/*
 * Declares an internal fleet web API client that only forwards its instance URL and parameters to
 * TalsaTixMobileWebApiClientBase. It adds no calls of its own, so everything it can do comes from
 * the base class and its interface.
 */
using TalsaTix.Mobile.Fleet.WebApi.Client.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Session;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiTestClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiTestClient
    {
        public TalsaTixFleetApiTestClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) :
            base(instanceUrl, parameters)
        {

        }
    }
}
