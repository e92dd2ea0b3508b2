/*
 * Wraps the fleet web API's asset and asset-device endpoints behind typed async methods. Each
 * method fills a request DTO, sends it through the base class's SubmitWebRequestAsync with a route
 * and the inherited Parameters, then wraps the returned data in a response model with
 * ToResponseModel. Read calls convert DTOs to models through AssetConverters or ToModel
 * extensions, and save calls turn models into DTOs with ToDto before sending. The only state is
 * the instance URL and Parameters handed to the base constructor, so calls do not depend on one
 * another's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Asset;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
  /// <summary>
  /// Internal, so callers outside the assembly reach it only through ITalsaTixFleetApiAssetClient.
  /// </summary>
  internal class TalsaTixFleetApiAssetClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiAssetClient
  {
    #region constructor
    /// <summary>
    /// The instance URL and parameters go straight to the base class, which exposes the Parameters
    /// passed on every request below.
    /// </summary>
    public TalsaTixFleetApiAssetClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters)
    {
    }
    #endregion

    #region asset
    public async Task<ITalsaTixHttpResponseModel<ModelAssetDetail>> GetAssetDetailByIdAsync(long assetId)
    {
      var p = new DtoReqGenericGetById { Id = assetId };
      // The DTO type argument is written out because no argument here carries that type, so C#
      // cannot infer it.
      var response = await SubmitWebRequestAsync<Core.WebApi.Shared.Dtos.Common.Assets.DtoAssetDetail>(FleetWebApiRoutes.AssetRoutes.GetAssetDetailByIdRoute, p, Parameters);

      return response.ToResponseModel(AssetConverters.ToModel(response.ResponseData));
    }

    public async Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionByOrgIdAsync(long orgId, bool includeDecommissioned)
    {
      var p = new DtoReqGenericGetCollectionById { Id = orgId, ExtraBoolean = includeDecommissioned };
      // No type argument is written here: it is inferred from the empty List<DtoAsset> passed
      // last.
      var response = await SubmitWebRequestAsync(FleetWebApiRoutes.AssetRoutes.GetAssetCollectionByOrgIdRoute, p, Parameters, true, new List<Core.WebApi.Shared.Dtos.Common.Assets.DtoAsset>());

      return response.ToResponseModel(AssetConverters.ToModelCollection(response.ResponseData));
    }

    public async Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionBySiteIdListAsync(IEnumerable<long> siteIdList)
    {
      // The sequence is stored as given and is not copied or enumerated in this method.
      var p = new DtoReqGenericGetCollectionByIdList { IdList = siteIdList };
      var response = await SubmitWebRequestAsync(FleetWebApiRoutes.AssetRoutes.GetAssetCollectionBySiteIdListRoute, p, Parameters, true, new List<Core.WebApi.Shared.Dtos.Common.Assets.DtoAsset>());
      return response.ToResponseModel(AssetConverters.ToModelCollection(response.ResponseData));
    }

    public async Task<ITalsaTixHttpResponseModel<string>> SaveAssetAsync(ModelAssetDetail asset)
    {
      // The id is sent twice, once on the request wrapper and once inside the converted DTO.
      var p = new DtoReqGenericSave<Core.WebApi.Shared.Dtos.Common.Assets.DtoAssetDetail>
      {
        Id = asset.Id,
        Dto = asset.ToDto()
      };

      // Unlike most calls, this one passes an extra 180 value; SaveAssetDeviceDetailAsync passes
      // the same value.
      var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.AssetRoutes.SaveAssetRoute, p, Parameters, 180D);
      return response.ToResponseModel(response.ResponseData);
    }

    public async Task<ITalsaTixHttpResponseModel<string>> DeleteAssetAsync(long siteId, long assetId)
    {
      // Parameter order is (siteId, assetId), but the asset goes into Id and the site into
      // ExtraId, so swapped arguments would target a different record.
      var p = new DtoReqGenericDeleteById { Id = assetId, ExtraId = siteId };

      var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.AssetRoutes.DeleteAssetRoute, p, Parameters);
      return response.ToResponseModel(response.ResponseData);
    }

    /// <summary>
    /// The answer comes back as the raw response string rather than a bool, so callers must
    /// interpret it themselves.
    /// </summary>
    public async Task<ITalsaTixHttpResponseModel<string>> IsAssetRegNumberUniqueByOrgIdAsync(long assetId, string regNumber)
    {
      var p = new DtoReqAssetCheckUniqueRegNum { RegNumber = regNumber, AssetId = assetId };
      var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.AssetRoutes.IsAssetRegNumberUniqueByOrgIdRoute, p, Parameters);

      return response.ToResponseModel(response.ResponseData);
    }

    public async Task<ITalsaTixHttpResponseModel<List<ModelConfigGroup>>> GetConfigGroupCollectionByAssetIdAsync(long assetId)
    {
      // The asset id is sent in Id, the same request shape GetAssetDetailByIdAsync uses.
      var p = new DtoReqGenericGetById { Id = assetId };
      var response = await SubmitWebRequestAsync<List<Core.WebApi.Shared.Dtos.Common.Selections.DtoConfigGroup>>(FleetWebApiRoutes.AssetRoutes.GetConfigGroupCollectionByOrgIdRoute, p, Parameters);

      return response.ToResponseModel(AssetConverters.ToModelCollection(response.ResponseData));
    }

    public async Task<ITalsaTixHttpResponseModel<Models.Assets.ModelAssetVinDetails>> GetAssetVinDetailsByVinNumberAsync(string vinNumber)
    {
      // The VIN travels in ExtraString, and Id keeps its default value.
      var p = new DtoReqGenericGetById { ExtraString = vinNumber };
      var response = await SubmitWebRequestAsync<Core.WebApi.Shared.Dtos.Common.Assets.DtoAssetVinDetails>(FleetWebApiRoutes.AssetRoutes.GetAssetVinDetailsByVinNumberRoute, p, Parameters);

      return response.ToResponseModel(Converters.AssetConverters.ToModel(response.ResponseData));
    }

    public async Task<ITalsaTixHttpResponseModel<string>> UpdateAssetOdometerAsync(ModelOdometer model)
    {
      // No Id is set on this save wrapper, unlike the other save calls, so only the DTO contents
      // identify the record.
      var p = new DtoReqGenericSave<Core.WebApi.Shared.Dtos.Common.Helpers.DtoOdometer> { Dto = model.ToDto() };
      var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.AssetRoutes.UpdateAssetOdometerRoute, p, Parameters);
      return response.ToResponseModel(response.ResponseData);
    }

    public async Task<ITalsaTixHttpResponseModel<ModelGenericImage>> GetAssetImageByIdAsync(long assetId)
    {
      // Uses the image-specific request type, with the asset id in Id.
      var p = new DtoReqGenericGetImageById { Id = assetId };
      var response = await SubmitWebRequestAsync<Core.WebApi.Shared.Dtos.Common.Assets.DtoGenericImage>(FleetWebApiRoutes.AssetRoutes.GetAssetImageByIdRoute, p, Parameters);

      return response.ToResponseModel(AssetConverters.ToModel(response.ResponseData));
    }

    public async Task<ITalsaTixHttpResponseModel<string>> SaveAssetImageAsync(ModelGenericImage image)
    {
      // Same wrapper pattern as SaveAssetAsync, with the image id repeated on the wrapper.
      var p = new DtoReqGenericSave<Core.WebApi.Shared.Dtos.Common.Assets.DtoGenericImage>
      {
        Id = image.Id,
        Dto = image.ToDto()
      };

      var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.AssetRoutes.SaveAssetImageRoute, p, Parameters);
      return response.ToResponseModel(response.ResponseData);
    }
    #endregion

    #region asset mobile device
    public async Task<ITalsaTixHttpResponseModel<ModelAssetDeviceDetail>> GetAssetDeviceDetailByIdAsync(long assetId)
    {
      var p = new DtoReqGenericGetById { Id = assetId };
      var response = await SubmitWebRequestAsync<Core.WebApi.Shared.Dtos.Common.Assets.DtoAssetDeviceDetail>(FleetWebApiRoutes.AssetDeviceRoutes.GetAssetDeviceDetailByIdRoute, p, Parameters);

      return response.ToResponseModel(AssetConverters.ToModel(response.ResponseData));
    }

    public async Task<ITalsaTixHttpResponseModel<ModelAssetDeviceEventThreshold>> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId)
    {
      var p = new DtoReqGenericGetById { Id = assetId };
      var response = await SubmitWebRequestAsync<Core.WebApi.Shared.Dtos.Common.Assets.DtoAssetDeviceEventThreshold>(FleetWebApiRoutes.AssetDeviceRoutes.GetAssetDeviceEventThresholdDefaultsByIdRoute, p, Parameters);

      // The null-conditional call returns a null model when no data came back, instead of calling
      // ToModel on null.
      return response.ToResponseModel(response.ResponseData?.ToModel());
    }

    public async Task<ITalsaTixHttpResponseModel<List<Models.Assets.ModelAssetMobileDeviceType>>> GetAvailableAssetMobileDeviceTypeCollectionAsync()
    {
      // An empty collection request carrying no filter values.
      var p = new DtoReqGeneralGetCollection();
      var response = await SubmitWebRequestAsync<List<Core.WebApi.Shared.Dtos.Common.Assets.DtoAssetMobileDeviceType>>(FleetWebApiRoutes.AssetDeviceRoutes.GetAvailableAssetMobileDeviceTypeCollectionRoute, p, Parameters);

      return response.ToResponseModel(Converters.AssetConverters.ToModelCollection(response.ResponseData));
    }

    public async Task<ITalsaTixHttpResponseModel<string>> SaveAssetDeviceDetailAsync(ModelAssetDeviceDetail model)
    {
      var p = new DtoReqGenericSave<Core.WebApi.Shared.Dtos.Common.Assets.DtoAssetDeviceDetail>
      {
        Id = model.Id,
        Dto = model.ToDto()
      };

      var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.AssetDeviceRoutes.SaveAssetDeviceDetailRoute, p, Parameters, 180D);
      // The reply string is parsed as a decimal byte and mapped by ByteToEnum to
      // MobileDeviceRegistrationStatus, whose name is returned. For example, "2" gives byte 2 and
      // then the name of that status. Convert.ToByte turns a null string into 0. A non-numeric
      // string throws FormatException, and a value above 255 throws OverflowException; neither
      // exception is caught here, so both reach the caller.
      return response.ToResponseModel(Convert.ToByte(response.ResponseData).ByteToEnum<CoreEnums.MobileDeviceRegistrationStatus>().ToString());
    }

    public async Task<ITalsaTixHttpResponseModel<string>> AddOrUpdateMobileUnitAsync(ModelAssetDeviceDetail model)
    {
      // Delegates to SaveAssetDeviceDetailAsync, so it uses the same route and the same
      // status-name result.
      return await SaveAssetDeviceDetailAsync(model);
    }

    public async Task<ITalsaTixHttpResponseModel<string>> IsAssetDeviceCommissionedAsync(long assetId)
    {
      var p = new DtoReqGenericGetById { Id = assetId };
      // The commissioned state comes back as the raw response string.
      var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.AssetDeviceRoutes.IsAssetDeviceCommissionedRoute, p, Parameters);
      return response.ToResponseModel(response.ResponseData);
    }

    public async Task<ITalsaTixHttpResponseModel<List<long>>> GetCommissionedAssetCollectionAsync()
    {
      var p = new DtoReqGeneralGetCollection();
      var response = await SubmitWebRequestAsync<List<long>>(FleetWebApiRoutes.AssetDeviceRoutes.GetCommissionedAssetCollectionRoute, p, Parameters);
      // ToList returns a new list copied from the response, and a null response stays null.
      return response.ToResponseModel(response.ResponseData?.ToList());
    }

    public async Task<ITalsaTixHttpResponseModel<string>> DeleteAssetDeviceAsync(long assetId)
    {
      // Only the asset id is set, while DeleteAssetAsync also sends a site id in ExtraId.
      var p = new DtoReqGenericDeleteById { Id = assetId };

      var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.AssetDeviceRoutes.DeleteAssetDeviceRoute, p, Parameters);
      return response.ToResponseModel(response.ResponseData);
    }
    #endregion
  }
}
