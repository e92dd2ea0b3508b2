/*
 * Declares driver queries by organisation id and driver image access. Image reads and writes use
 * the same ModelGenericImage type that the asset client uses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiDriverClient : ITalsaTixMobileHttpClient
    {
        Task<ITalsaTixHttpResponseModel<List<ModelDriver>>> GetDriverCollectionByOrgIdAsync(
            long orgId
        );

        /// <summary>
        /// Returns drivers grouped in ModelSiteDriverCollection entries, whereas the call above
        /// returns a flat ModelDriver list for the same orgId.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelSiteDriverCollection>>> GetSiteDriverCollectionByOrgIdAsync(
            long orgId
        );

        Task<ITalsaTixHttpResponseModel<ModelGenericImage>> GetDriverImageByIdAsync(long driverId);

        /// <summary>
        /// The image model passed here is the same type that GetDriverImageByIdAsync returns, so a
        /// fetched image can be edited and sent back.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> SaveDriverImageAsync(ModelGenericImage image);
    }
}
