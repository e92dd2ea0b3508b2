/*
 * Declares the asset operations of the fleet web API client: asset details, lists, saving and
 * deleting, images, VIN lookups, odometer updates and attached devices. Each method is
 * asynchronous and returns a Task wrapping ITalsaTixHttpResponseModel<T>, so a caller awaits the
 * call and then reads the typed payload. Save, delete, update and check methods carry a string
 * payload rather than a model. The interface extends ITalsaTixMobileHttpClient and is internal, so
 * it can be used only inside this assembly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiAssetClient : ITalsaTixMobileHttpClient
    {
        Task<ITalsaTixHttpResponseModel<ModelAssetDetail>> GetAssetDetailByIdAsync(long assetId);

        /// <summary>
        /// The includeDecommissioned flag is passed with every call, so callers must choose it each
        /// time; no default value is declared.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionByOrgIdAsync(long orgId, bool includeDecommissioned);

        /// <summary>
        /// The site ids are taken as IEnumerable&lt;long&gt;, so any sequence, including a lazy
        /// query, can be passed.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionBySiteIdListAsync(
            IEnumerable<long> siteIdList
        );

        Task<ITalsaTixHttpResponseModel<string>> SaveAssetAsync(ModelAssetDetail asset);

        Task<ITalsaTixHttpResponseModel<string>> DeleteAssetAsync(long siteId, long assetId);

        /// <summary>
        /// Despite the Is prefix, the wrapped result is a string, not a bool, so callers must
        /// interpret the string payload themselves.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> IsAssetRegNumberUniqueByOrgIdAsync(long assetId, string regNumber);

        Task<ITalsaTixHttpResponseModel<List<ModelConfigGroup>>> GetConfigGroupCollectionByAssetIdAsync(long assetId);

        Task<ITalsaTixHttpResponseModel<ModelAssetVinDetails>> GetAssetVinDetailsByVinNumberAsync(string vinNumber);

        Task<ITalsaTixHttpResponseModel<string>> UpdateAssetOdometerAsync(ModelOdometer model);

        Task<ITalsaTixHttpResponseModel<ModelGenericImage>> GetAssetImageByIdAsync(long assetId);

        Task<ITalsaTixHttpResponseModel<string>> SaveAssetImageAsync(ModelGenericImage image);

        Task<ITalsaTixHttpResponseModel<ModelAssetDeviceDetail>> GetAssetDeviceDetailByIdAsync(long assetId);
        
        Task<ITalsaTixHttpResponseModel<ModelAssetDeviceEventThreshold>> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId);

        Task<ITalsaTixHttpResponseModel<List<ModelAssetMobileDeviceType>>> GetAvailableAssetMobileDeviceTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<string>> SaveAssetDeviceDetailAsync(ModelAssetDeviceDetail model);

        Task<ITalsaTixHttpResponseModel<string>> AddOrUpdateMobileUnitAsync(ModelAssetDeviceDetail model);

        Task<ITalsaTixHttpResponseModel<string>> IsAssetDeviceCommissionedAsync(long assetId);

        /// <summary>
        /// This returns bare long ids rather than ModelAsset entries, and it takes no filter
        /// argument.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<long>>> GetCommissionedAssetCollectionAsync();

        Task<ITalsaTixHttpResponseModel<string>> DeleteAssetDeviceAsync(long assetId);
    }
}
