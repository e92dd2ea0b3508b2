/*
 * Maps server-info and app-settings transfer objects into client models, and converts the
 * invalidate payload in both directions. Each method returns null for null input, obtains its
 * instance from ToBaseModel or ToBaseDto, then assigns the type's own properties one by one. The
 * app-settings conversion composes the section converters below it, so a missing section becomes a
 * null property rather than an exception. The methods share no state and can be called in any
 * order.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    public static class UtilityConverters
    {
        public static ModelServerSettings ToModel(this DtoServerSettings dto)
        {
            // Null in gives null out, so callers such as the app-settings conversion can pass
            // absent sections straight through.
            if (dto == null) { return null; }
            // ToBaseModel supplies the instance, and only the members listed after it are assigned
            // here, so a property added to either side is dropped until a line is added for it.
            var model = dto.ToBaseModel<ModelServerSettings, DtoServerSettings>();
            model.EndPointName = dto.EndPointName;
            model.ServerApiVersion = dto.ServerApiVersion;
            model.ServerDateTime = dto.ServerDateTime;
            return model;
        }

        public static ModelAppSettings ToModel(this DtoAppSettings dto)
        {
            if (dto == null) { return null; }
            var model = dto.ToBaseModel<ModelAppSettings, DtoAppSettings>();
            // Each section goes through its own ToModel overload, picked by the static type of the
            // property, and a null section leaves the matching model property null.
            model.App = dto.App.ToModel();
            model.Logging = dto.Logging.ToModel();
            model.Cache = dto.Cache.ToModel();
            model.Logging = dto.Logging.ToModel();
            model.ExternalService = dto.ExternalService.ToModel();
            return model;
        }

        public static ModelAppSettingsApp ToModel(this DtoAppSettingsApp dto)
        {
            if (dto == null) { return null; }
            var model = dto.ToBaseModel<ModelAppSettingsApp, DtoAppSettingsApp>();
            model.BaseUri = dto.BaseUri;
            model.AppName = dto.AppName;
            model.WebApiName = dto.WebApiName;
            model.EnvName = dto.EnvName;
            model.MachineEnvName = dto.MachineEnvName;
            model.IsDevEnv = dto.IsDevEnv;
            model.IsStagingEnv = dto.IsStagingEnv;
            model.IsProductionEnv = dto.IsProductionEnv;
            return model;
        }

        public static ModelAppSettingsLogging ToModel(this DtoAppSettingsLogging dto)
        {
            if (dto == null) { return null; }
            var model = dto.ToBaseModel<ModelAppSettingsLogging, DtoAppSettingsLogging>();
            model.LoggingLevels = dto.LoggingLevels;
            model.FilePath = dto.FilePath;
            model.LogstashUrl = dto.LogstashUrl;
            model.LogzioToken = dto.LogzioToken;
            model.LogzioUrl = dto.LogzioUrl;
            return model;
        }

        public static ModelAppSettingsCache ToModel(this DtoAppSettingsCache dto)
        {
            if (dto == null) { return null; }
            var model = dto.ToBaseModel<ModelAppSettingsCache, DtoAppSettingsCache>();
            model.RedisPrefixName = dto.RedisPrefixName;
            model.ServerUrl = dto.ServerUrl;
            model.DatabaseIndex = dto.DatabaseIndex;
            return model;
        }

        public static ModelAppSettingsExternalService ToModel(this DtoAppSettingsExternalService dto)
        {
            if (dto == null) { return null; }
            var model = dto.ToBaseModel<ModelAppSettingsExternalService, DtoAppSettingsExternalService>();
            // ServerList is assigned directly, with no per-element conversion.
            model.ServerList = dto.ServerList;
            return model;
        }

        /// <summary>
        /// This is the reverse of the ToModel below it, and both assign the same five members, so a
        /// round trip carries these values plus whatever the base conversion handles.
        /// </summary>
        public static DtoInvalidate ToDto(this ModelInvalidate model)
        {
            if (model == null) { return null; }
            var dto = model.ToBaseDto<DtoInvalidate, ModelInvalidate>();
            dto.EnvironmentName = model.EnvironmentName;
            dto.PlatformType = model.PlatformType;
            dto.InvalidateName = model.InvalidateName;
            dto.Token = model.Token;
            // Token and Secret pass through unchanged, with no masking or checks in either
            // direction.
            dto.Secret = model.Secret;
            return dto;
        }

        public static ModelInvalidate ToModel(this DtoInvalidate dto)
        {
            if (dto == null) { return null; }
            var model = dto.ToBaseModel<ModelInvalidate, DtoInvalidate>();
            model.EnvironmentName = dto.EnvironmentName;
            model.PlatformType = dto.PlatformType;
            model.InvalidateName = dto.InvalidateName;
            model.Token = dto.Token;
            model.Secret = dto.Secret;
            return model;
        }
    }
}
