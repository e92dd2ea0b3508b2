/*
 * Extension methods that copy assets, asset details, generic images, configuration groups and
 * device event thresholds between the DTO classes and the model classes, field by field. Each
 * single-item conversion returns null for null input. Otherwise it gets its target from
 * ToBaseModel or ToBaseDto and then overwrites the specific members. Nested members go through
 * their own ToModel or ToDto, so a nested object whose converter is in this class passes through
 * as null when it is null. The list helpers build on the single-item ToModel methods and skip null
 * entries. The image ToModel also writes into the DTO it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters
{
    public static class AssetConverters
    {
        public static ModelAsset ToModel(this DtoAsset dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseModel<ModelAsset, DtoAsset>();
            model.Id = dto.Id;
            model.OrgId = dto.OrgId;
            model.SiteId = dto.SiteId;
            model.Name = dto.Name;
            model.RegistrationNo = dto.RegistrationNo;
            model.ImageUrl = dto.ImageUrl;
            model.Icon = dto.Icon;
            model.IconColour = dto.IconColour;
            // The vehicle id goes through ToEmptyString here and through ToIntNullable in the
            // detail ToDto, so the model side and the DTO side hold it in different forms.
            model.FmVehicleId = dto.FmVehicleId.ToEmptyString();
            model.FleetNumber = dto.FleetNumber;
            model.IsTabsBeacon = dto.IsTabsBeacon;
            // TargetFuelConsumption and AssetType are not assigned directly; each is passed
            // through its own ToModel extension.
            model.TargetFuelConsumption = dto.TargetFuelConsumption.ToModel();
            model.AssetType = dto.AssetType.ToModel();
            model.IsCommissioned = dto.IsCommissioned;
            model.DefaultDriverId = dto.DefaultDriverId;
            model.DefaultDriverName = dto.DefaultDriverName;
            return model;
        }

        /// <summary>
        /// Converts a list of asset DTOs. Null or empty input gives a new empty list, never null.
        /// Null entries are dropped because ToModel returns null for them, so [a, null, b] gives
        /// two models in the original order.
        /// </summary>
        public static List<ModelAsset> ToModelCollection(this IList<DtoAsset> dtoList)
        {
            var assets = new List<ModelAsset>();

            if (dtoList == null || dtoList.Count == 0)
            {
                return assets;
            }

            assets.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
            return assets;
        }

        /// <summary>
        /// Builds the DTO for a detailed asset. Besides the summary fields, it carries fuel type,
        /// vehicle specifics, odometer, driver, country, configuration group and account data.
        /// </summary>
        public static DtoAssetDetail ToDto(this ModelAssetDetail model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseDto<DtoAssetDetail, ModelAssetDetail>();
            dto.Id = model.Id;
            dto.OrgId = model.OrgId;
            dto.SiteId = model.SiteId;
            dto.Name = model.Name;
            dto.RegistrationNo = model.RegistrationNo;
            dto.ImageUrl = model.ImageUrl;
            dto.Icon = model.Icon;
            dto.IconColour = model.IconColour;
            // Reverses the ToEmptyString conversion applied to FmVehicleId in the detail ToModel.
            dto.FmVehicleId = model.FmVehicleId.ToIntNullable();
            dto.FleetNumber = model.FleetNumber;
            dto.IsTabsBeacon = model.IsTabsBeacon;
            dto.TargetFuelConsumption = model.TargetFuelConsumption.ToDto();
            dto.AssetType = model.AssetType.ToDto();
            dto.FuelType = model.FuelType.ToDto();
            dto.Colour = model.Colour;
            dto.AssetImage = model.AssetImage;
            dto.VinNumber = model.VinNumber;
            dto.IsVinNumberMatched = model.IsVinNumberMatched;
            dto.Make = model.Make;
            dto.Model = model.Model;
            dto.Year = model.Year;
            dto.Odometer = model.Odometer.ToDto();
            dto.EngineNumber = model.EngineNumber;
            // DriverId goes through ToLong on the way out and ToEmptyString on the way in, so the
            // two sides hold it in different forms.
            dto.DriverId = model.DriverId.ToLong();
            dto.DriverName = model.DriverName;
            dto.HasDriverIdChanged = model.HasDriverIdChanged;
            dto.IsConnectedTrailer = model.IsConnectedTrailer;
            dto.Country = model.Country.ToDto();
            // ConfigGroup uses the ToDto defined in this class, so a null group is sent as null
            // rather than failing.
            dto.ConfigGroup = model.ConfigGroup.ToDto();
            dto.TalsaTixAccountNumber = model.TalsaTixAccountNumber;
            dto.AdditionalMobileDevice = model.AdditionalMobileDevice;
            dto.Notes = model.Notes;
            dto.IsCommissioned = model.IsCommissioned;
            // CreatedDate is not copied from the model. Every call stamps the current UTC time, so
            // converting the same model twice gives two different values.
            dto.CreatedDate = DateTime.UtcNow;
            // The model and DTO spell this flag with different casing, so it is mapped by hand.
            dto.HasUsaRuleSetInUse = model.HasUSARulesetInUse;
            dto.HasImage = model.HasImage;

            return dto;
        }

        /// <summary>
        /// Inverse of the detail ToDto. IsImageByteArray is copied in this direction only, because
        /// the detail ToDto has no matching assignment.
        /// </summary>
        public static ModelAssetDetail ToModel(this DtoAssetDetail dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseModel<ModelAssetDetail, DtoAssetDetail>();
            model.Id = dto.Id;
            model.OrgId = dto.OrgId;
            model.SiteId = dto.SiteId;
            model.Name = dto.Name;
            model.RegistrationNo = dto.RegistrationNo;
            model.ImageUrl = dto.ImageUrl;
            model.Icon = dto.Icon;
            model.IconColour = dto.IconColour;
            model.FmVehicleId = dto.FmVehicleId.ToEmptyString();
            model.FleetNumber = dto.FleetNumber;
            model.IsTabsBeacon = dto.IsTabsBeacon;
            model.TargetFuelConsumption = dto.TargetFuelConsumption.ToModel();
            model.AssetType = dto.AssetType.ToModel();
            model.FuelType = dto.FuelType.ToModel();
            model.Colour = dto.Colour;
            model.AssetImage = dto.AssetImage;
            model.VinNumber = dto.VinNumber;
            model.IsVinNumberMatched = dto.IsVinNumberMatched;
            model.Make = dto.Make;
            model.Model = dto.Model;
            model.Year = dto.Year;
            model.Odometer = dto.Odometer.ToModel();
            model.EngineNumber = dto.EngineNumber;
            model.DriverId = dto.DriverId.ToEmptyString();
            model.DriverName = dto.DriverName;
            model.HasDriverIdChanged = dto.HasDriverIdChanged;
            model.IsConnectedTrailer = dto.IsConnectedTrailer;
            model.Country = dto.Country.ToModel();
            // A null ConfigGroup stays null through the ToModel defined below.
            model.ConfigGroup = dto.ConfigGroup.ToModel();
            model.TalsaTixAccountNumber = dto.TalsaTixAccountNumber;
            model.AdditionalMobileDevice = dto.AdditionalMobileDevice;
            model.Notes = dto.Notes;
            model.IsImageByteArray = dto.IsImageByteArray;
            model.HasImage = dto.HasImage;
            model.IsCommissioned = dto.IsCommissioned;
            model.HasUSARulesetInUse = dto.HasUsaRuleSetInUse;

            return model;
        }

        /// <summary>
        /// Prepares an image for sending: the model's byte data becomes the DTO's DataString, and
        /// the enum image type is cast to a byte.
        /// </summary>
        public static DtoGenericImage ToDto(this ModelGenericImage model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseDto<DtoGenericImage, ModelGenericImage>();
            dto.Id = model.Id;
            // The DataString already on dto after ToBaseDto is passed as the second argument,
            // alongside the model's bytes.
            dto.DataString = model.Data.ToImageBase64String(dto.DataString);
            dto.ImageName = model.ImageName;
            dto.ImageUrl = model.ImageUrl;
            // This byte cast pairs with ByteToEnum<AssetImageType> in ToModel, so the image type
            // crosses between the two sides as its numeric value.
            dto.ImageType = (byte)model.ImageType;
            dto.ContentType = model.ContentType;
            dto.ImageWidth = model.ImageWidth;
            dto.ImageHeight = model.ImageHeight;

            return dto;
        }

        /// <summary>
        /// Converts a received image. The DataString is decoded into the DTO's own Data before
        /// anything else, so the caller's DTO is modified as well.
        /// </summary>
        public static ModelGenericImage ToModel(this DtoGenericImage dto)
        {
            if (dto == null)
            {
                return null;
            }

            // Runs before ToBaseModel so that call already sees the decoded Data. The DTO's
            // current Data is passed as the second argument.
            dto.Data = dto.DataString.ToImageByteArray(dto.Data);

            var model = dto.ToBaseModel<ModelGenericImage, DtoGenericImage>();
            model.Id = dto.Id;
            model.ImageWidth = dto.ImageWidth;
            model.ImageHeight = dto.ImageHeight;
            model.ImageUrl = dto.ImageUrl;
            model.ImageName = dto.ImageName;
            model.ImageType = dto.ImageType.ByteToEnum<AssetImageType>();
            model.ContentType = dto.ContentType;
            // A null array and a zero-length array both become null on the model. For example,
            // Data of length 0 ends up as null, so consumers need only a null test.
            model.Data = dto.Data == null || dto.Data.Length == 0 ? null : dto.Data;

            return model;
        }

        /// <summary>
        /// Only Id, Name and DisplayName are mapped beyond the base fields, and the ToDto below
        /// mirrors it exactly.
        /// </summary>
        public static ModelConfigGroup ToModel(this DtoConfigGroup dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseModel<ModelConfigGroup, DtoConfigGroup>();
            model.Id = dto.Id;
            model.Name = dto.Name;
            model.DisplayName = dto.DisplayName;
            return model;
        }

        public static DtoConfigGroup ToDto(this ModelConfigGroup model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseDto<DtoConfigGroup, ModelConfigGroup>();
            dto.Id = model.Id;
            dto.Name = model.Name;
            dto.DisplayName = model.DisplayName;
            return dto;
        }

        /// <summary>
        /// Same contract as the asset list: an empty list for null or empty input, with null
        /// entries skipped.
        /// </summary>
        public static List<ModelConfigGroup> ToModelCollection(this IList<DtoConfigGroup> dtoList)
        {
            var items = new List<ModelConfigGroup>();

            if (dtoList == null || dtoList.Count == 0)
            {
                return items;
            }

            items.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
            return items;
        }

        /// <summary>
        /// Maps a device's detail, including its single EventThresholds object. That object goes
        /// through the threshold ToModel below, so it stays null when the DTO has none.
        /// </summary>
        public static ModelAssetDeviceDetail ToModel(this DtoAssetDeviceDetail dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseModel<ModelAssetDeviceDetail, DtoAssetDeviceDetail>();
            model.Id = dto.Id;
            model.MobileDeviceId = dto.MobileDeviceId;
            model.ConfigGroupId = dto.ConfigGroupId;
            model.ImeiNumber = dto.ImeiNumber;
            model.Odometer = dto.Odometer.ToModel();
            model.HasEventThresholds = dto.HasEventThresholds;
            model.UsingDefaultEventThresholds = dto.UsingDefaultEventThresholds;
            model.EventThresholds = dto.EventThresholds.ToModel();
            return model;
        }

        /// <summary>
        /// Each of the four threshold kinds is converted by its own call. Adding a kind means
        /// adding a line here and in ToDto.
        /// </summary>
        public static ModelAssetDeviceEventThreshold ToModel(this DtoAssetDeviceEventThreshold dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseModel<ModelAssetDeviceEventThreshold, DtoAssetDeviceEventThreshold>();
            model.Id = dto.Id;
            model.Speeding = dto.Speeding.ToModel();
            model.HarshAcceleration = dto.HarshAcceleration.ToModel();
            model.OverRevving = dto.OverRevving.ToModel();
            model.HarshBraking = dto.HarshBraking.ToModel();
            return model;
        }

        public static DtoAssetDeviceEventThreshold ToDto(this ModelAssetDeviceEventThreshold model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseDto<DtoAssetDeviceEventThreshold, ModelAssetDeviceEventThreshold>();
            dto.Id = model.Id;
            dto.Speeding = model.Speeding.ToDto();
            dto.HarshAcceleration = model.HarshAcceleration.ToDto();
            dto.OverRevving = model.OverRevving.ToDto();
            dto.HarshBraking = model.HarshBraking.ToDto();
            return dto;
        }

        /// <summary>
        /// Same contract as the other list helpers: never null, with null entries removed.
        /// </summary>
        public static List<ModelAssetDeviceEventThreshold> ToModelCollection(
            this IList<DtoAssetDeviceEventThreshold> dtoList)
        {
            var items = new List<ModelAssetDeviceEventThreshold>();

            if (dtoList == null || dtoList.Count == 0)
            {
                return items;
            }

            items.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
            return items;
        }

        /// <summary>
        /// Mirror of the device detail ToModel. A null EventThresholds gives null through the
        /// threshold ToDto above, since an extension method can be called on a null reference.
        /// </summary>
        public static DtoAssetDeviceDetail ToDto(this ModelAssetDeviceDetail model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseDto<DtoAssetDeviceDetail, ModelAssetDeviceDetail>();
            dto.Id = model.Id;
            dto.MobileDeviceId = model.MobileDeviceId;
            dto.ConfigGroupId = model.ConfigGroupId;
            dto.ImeiNumber = model.ImeiNumber;
            dto.Odometer = model.Odometer.ToDto();
            dto.HasEventThresholds = model.HasEventThresholds;
            dto.UsingDefaultEventThresholds = model.UsingDefaultEventThresholds;
            dto.EventThresholds = model.EventThresholds.ToDto();
            return dto;
        }
    }
}
