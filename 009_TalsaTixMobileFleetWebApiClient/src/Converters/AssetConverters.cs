/*
 * Extension methods turn asset DTOs from the shared web API layer into client models: each ToModel
 * starts from ToBaseModel and then copies the type's own fields one by one, and ToModelCollection
 * maps a list through ToModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    public static class AssetConverters
    {
        public static ModelAssetVinDetails ToModel(this DtoAssetVinDetails dto)
        {
            // A null DTO gives a null model, which callers must check for.
            if (dto == null) { return null; }

            var model = dto.ToBaseModel<ModelAssetVinDetails, DtoAssetVinDetails>();
            model.VinNumber = dto.VinNumber;
            model.Make = dto.Make;
            model.Model = dto.Model;
            model.Year = dto.Year;
            model.FuelType = dto.FuelType;
            return model;
        }

        #region Asset Mobile Device Type
        public static ModelAssetMobileDeviceType ToModel(this DtoAssetMobileDeviceType dto)
        {
            if (dto == null) { return null; }

            var model = dto.ToBaseModel<ModelAssetMobileDeviceType, DtoAssetMobileDeviceType>();
            model.Id = dto.Id;
            model.ConfigGroupId = dto.ConfigGroupId;
            model.MobileDeviceId = dto.MobileDeviceId;
            model.Description = dto.Description;
            return model;
        }

        public static List<ModelAssetMobileDeviceType> ToModelCollection(this List<DtoAssetMobileDeviceType> dtoList)
        {
            var modelCollection = new List<ModelAssetMobileDeviceType>();
            // Returns an empty list, never null, so callers can iterate without a check.
            if (dtoList == null || dtoList.Count == 0) { return modelCollection; }

            // Null DTO entries map to null via ToModel and are dropped here, so a list of [a,
            // null, b] yields two models.
            modelCollection.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
            return modelCollection;
        }
        #endregion
    }
}
