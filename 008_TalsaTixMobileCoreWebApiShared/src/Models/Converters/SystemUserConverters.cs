/*
 * Extension methods that map system user, user picture, organisation session and permission type
 * DTOs to models and back. Each mapping starts from ToBaseModel or ToBaseDto for the shared base
 * fields, then copies the type's own fields. Byte codes on the DTO side become CoreEnums values
 * through ByteToEnum and are cast back to byte on the way out. The collection helpers never return
 * null and skip null results.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Session;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters
{
    public static class SystemUserConverters
    {
        public static ModelSystemUser ToModel(this DtoSystemUser dto)
        {
            var model = dto.ToBaseModel<ModelSystemUser, DtoSystemUser>();
            model.Id = dto.Id;
            model.FirstName = dto.FirstName;
            model.LastName = dto.LastName;
            model.PermissionType = dto.PermissionType.ByteToEnum<CoreEnums.SystemUserPermissionType>();
            model.ConsumptionType = dto.ConsumptionType.ByteToEnum<CoreEnums.ConsumptionType>();
            model.MeasurementType = dto.MeasurementType.ByteToEnum<CoreEnums.MeasurementType>();
            model.EmailAddress = dto.EmailAddress;
            model.MobileNumber = dto.MobileNumber;
            // The DTO's TimeZoneId goes into the model's TimeZone; ToDto maps it back the other
            // way.
            model.TimeZone = dto.TimeZoneId;
            model.MobileNumber = dto.MobileNumber;
            model.CountryCode = dto.CountryCode;
            model.LanguageCode = dto.LanguageCode;
            model.Password = dto.Password;
            model.DisplayFormat = dto.DisplayFormat;
            model.LocaleId = dto.LocaleId;
            model.HasImage = dto.HasImage;
            model.LocalShortName = dto.LocalShortName;
            model.MapRefreshRate = dto.MapRefreshRate;
            model.ShowTimezoneAbbreviations = dto.ShowTimezoneAbbreviations;
            // The dictionary is shared by reference, not copied, so changes made through the model
            // are seen by the DTO it came from.
            model.OrgSiteCollection = dto.OrgSiteCollection;

            // A missing collection becomes an empty dictionary, so code that reads the model can
            // enumerate it without a null check.
            if (model.OrgSiteCollection == null)
            {
                model.OrgSiteCollection = new Dictionary<long, long>();
            }
            
            return model;
        }

        public static DtoSystemUser ToDto(this ModelSystemUser model)
        {
            var dto = model.ToBaseDto<DtoSystemUser, ModelSystemUser>();

            dto.Id = model.Id;
            dto.FirstName = model.FirstName;
            dto.LastName = model.LastName;
            // The enum is cast to its byte value, the reverse of ByteToEnum in ToModel; an enum
            // member with value 2 is sent as 2.
            dto.ConsumptionType = (byte) model.ConsumptionType;
            dto.MeasurementType = (byte) model.MeasurementType;
            dto.EmailAddress = model.EmailAddress;
            dto.MobileNumber = model.MobileNumber;
            dto.CountryCode = model.CountryCode;
            dto.LanguageCode = model.LanguageCode;
            dto.Password = model.Password;
            dto.DisplayFormat = model.DisplayFormat;
            dto.LocaleId = model.LocaleId;
            dto.TimeZoneId = model.TimeZone;
            dto.HasImage = model.HasImage;
            dto.LocalShortName = model.LocalShortName;
            dto.MapRefreshRate = model.MapRefreshRate;
            dto.ShowTimezoneAbbreviations = model.ShowTimezoneAbbreviations;
            // The dictionary is shared by reference here too. Unlike ToModel, there is no null
            // replacement, so a null collection stays null on the DTO.
            dto.OrgSiteCollection = model.OrgSiteCollection;

            return dto;
        }

        public static List<ModelSystemUser> ToModelCollection(this IList<DtoSystemUser> dtoList)
        {
            // Null and empty input both give a new empty list. Otherwise each DTO is converted in
            // order and only non-null results are kept.
            var collection = new List<ModelSystemUser>();

            if (dtoList == null || dtoList.Count == 0)
            {
                return collection;
            }

            foreach (var item in dtoList)
            {
                var obj = item.ToModel();
                if (obj != null)
                {
                    collection.Add(obj);
                }
            }

            return collection;
        }

        public static ModelSystemUserPicture ToUserPictureModel(this DtoGenericImage dto)
        {
            var model = dto.ToBaseModel<ModelSystemUserPicture, DtoGenericImage>();
            // The image Id is kept as a string in UserId, and ToDto turns it back with ToLong.
            model.UserId = dto.Id.ToString();
            model.ContentType = dto.ContentType;
            // A null or zero-length byte array both become null, so a user without a picture has a
            // single representation.
            model.Picture = dto.Data == null || dto.Data.Length == 0 ? null : dto.Data;
            return model;

        }

        public static DtoGenericImage ToDto(this ModelSystemUserPicture model)
        {
            var dtoSys = model.ToBaseDto<DtoGenericImage, ModelSystemUserPicture>();

            dtoSys.Id = model.UserId.ToLong();
            dtoSys.ContentType = model.ContentType;
            // The picture is sent as a string in DataString through ToImageBase64String, not as
            // bytes in Data.
            dtoSys.DataString = model.Picture.ToImageBase64String(null);

            return dtoSys;
        }

        public static ModelSystemUserOrgSession ToModel(this DtoSystemUserOrgSession dto)
        {
            ModelSystemUserOrgSession model = dto.ToBaseModel<ModelSystemUserOrgSession, DtoSystemUserOrgSession>();

            model.SystemUserType = dto.SystemUserType.ByteToEnum<Enums.CoreEnums.SystemUserType>();
            // The nested organisation detail is converted by its own ToModel overload.
            model.OrganisationDetail = dto.OrganisationDetail.ToModel();
            return model;
        }
        public static ModelSystemUserPermissionType ToModel(this DtoSystemUserPermissionType dto)
        {
            var model = dto.ToBaseModel<ModelSystemUserPermissionType, DtoSystemUserPermissionType>();
            model.PermissionType = dto.PermissionType.ByteToEnum<Enums.CoreEnums.SystemUserType>();
            model.PermissionDescription = dto.PermissionDescription;
            return model;
        }
            
        public static List<ModelSystemUserPermissionType> ToModelCollection(this IList<DtoSystemUserPermissionType> dtoList)
        {
            // Same rule as the user collection: null or empty input gives an empty list, never
            // null.
            var collection = new List<ModelSystemUserPermissionType>();

            if (dtoList == null || dtoList.Count == 0)
            {
                return collection;
            }

            foreach (var item in dtoList)
            {
                var obj = item.ToModel();
                if (obj != null)
                {
                    collection.Add(obj);
                }
            }

            return collection;
        }
    }
}
