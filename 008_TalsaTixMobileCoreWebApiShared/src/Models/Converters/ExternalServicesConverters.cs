/*
 * Turns server environment DTOs into models holding the service URLs a client connects to, then
 * removes some environments from the list by name. ToModelCollection converts each entry, drops
 * those ToModel rejects, and passes the result to CleanResponseList, which filters by keywords in
 * FriendlyName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters {
    public static class  ExternalServicesConverters {

        public static ModelServerEnvironment ToModel(this DtoServerEnvironment dto) {

            // An environment is rejected, returning null, unless its URI map holds a
            // FleetMobileApi or CyroNexMobileApi entry.
            if (dto.URI == null || (!dto.URI.ContainsKey("FleetMobileApi") && !dto.URI.ContainsKey("CyroNexMobileApi"))) {
                return null;
            }

            var model = dto.ToBaseModel<ModelServerEnvironment, DtoServerEnvironment>();

            model.Name = dto.Name?.Trim().ToUpperInvariant();
            model.FriendlyName = dto.FriendlyName?.Trim();
            model.IsDefault = dto.IsDefault;
            // FleetMobileApi wins when both keys exist, and the optional SettingsService and
            // SyncService URLs fall back to an empty string, not null.
            model.PeregrineUrl = dto.URI.ContainsKey("FleetMobileApi") ? dto.URI["FleetMobileApi"] : dto.URI["CyroNexMobileApi"];
            model.SettingsServiceUrl = dto.URI.ContainsKey("SettingsService") ? dto.URI["SettingsService"] : "";
            model.SyncServiceUrl = dto.URI.ContainsKey("SyncService") ? dto.URI["SyncService"] : "";
            model.MetaData = dto.MetaData;
            model.EnvironmentName = dto.EnvironmentName?.Trim();
            model.PlatformType = dto.PlatformType.ByteToEnum<CoreEnums.TalsaTixPlatformType>();

            return model;

        }

        public static List<ModelServerEnvironment> ToModelCollection(this IList<DtoServerEnvironment> dtoList) {

            var list = new List<ModelServerEnvironment>();

            if (dtoList == null || dtoList.Count == 0) {
                return list;
            }

            list
                .AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));

            return CleanResponseList(list);
        }

        private static List<ModelServerEnvironment> CleanResponseList(List<ModelServerEnvironment> listList) {
            if (listList == null || listList.Count == 0) {
                return new List<ModelServerEnvironment>();
            }

            var items = new List<string> { "aldric", "bertram", "corvin", "localhost", "dorian", "evander", "NETCore", "Fenwick", "GIDEON", "uat.old." };
            foreach (var keyword in items) {
                // Matching ignores case, and for each keyword only the first environment whose
                // FriendlyName contains it is removed. Entries with a null FriendlyName are never
                // removed.
                var match = listList.FirstOrDefault(c => c.FriendlyName != null && c.FriendlyName.ToLower().Contains(keyword.ToLower().Trim()));
                if (match != null) {
                    // The list passed in is changed in place and also returned.
                    listList.RemoveAt(listList.IndexOf(match));
                }
            }

            return listList;
        }
    }
}
