/*
 * Adds a parameter set to the HTTP client: the constructor passes the instance url to
 * TalsaTixMobileHttpClient and stores the parameters, which derived clients hand to
 * SubmitWebRequestAsync as session parameters, as the external services client does.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using static TalsaTix.Mobile.Core.WebApi.Shared.Constants.CorePermissions;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Clients
{
    public class TalsaTixMobileWebApiClientBase : TalsaTixMobileHttpClient
    {
        public TalsaTixMobileWebApiClientBase(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl)
        {
            Parameters = parameters;
        }

        protected ITalsaTixMobileWebApiParameters Parameters { get; set; }
    }
}
