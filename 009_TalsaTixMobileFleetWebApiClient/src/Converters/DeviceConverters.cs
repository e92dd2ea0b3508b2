/*
 * Maps device token records between the web API DTO and the client model in both directions.
 * ToModel and ToDto copy the same five fields after ToBaseModel or ToBaseDto provides the target
 * object. ToModelCollection applies ToModel across a list.
 */
using System.Collections.Generic;
using System.Linq;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Devices;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Device;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    public static class DeviceConverters
    {
        public static ModelDeviceToken ToModel(this DtoDeviceToken dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDeviceToken, DtoDeviceToken>();

            model.AccountId = dto.AccountId;
            model.ApplicationId = dto.ApplicationId;
            model.MobilePlatformType = dto.MobilePlatformType;
            model.DeviceToken = dto.DeviceToken;
            model.DeviceKey = dto.DeviceKey;

            return model;
        }

        /// <summary>
        /// A null or empty list returns a new empty list. Otherwise every item is converted and the
        /// null results are filtered out, with order preserved.
        /// </summary>
        public static IList<ModelDeviceToken> ToModelCollection(this List<DtoDeviceToken> dtoList)
        {
            var modelList = new List<ModelDeviceToken>();

            if (dtoList == null || dtoList.Count == 0) return modelList;

            modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));

            return modelList;
        }

        /// <summary>
        /// Unlike ToModel, this method has no null check, so the model passed in must not be null.
        /// </summary>
        public static DtoDeviceToken ToDto(this ModelDeviceToken model)
        {
            var dto = model.ToBaseDto<DtoDeviceToken, ModelDeviceToken>();

            dto.AccountId = model.AccountId;
            dto.ApplicationId = model.ApplicationId;
            dto.MobilePlatformType = model.MobilePlatformType;
            dto.DeviceToken = model.DeviceToken;
            dto.DeviceKey = model.DeviceKey;

            return dto;
        }
    }
}
