/*
 * Converts event DTOs into models in two shapes: event definitions (DtoEvent to ModelEvent) and
 * event items carrying times, position, media ids and clip statuses (DtoEventItem to
 * ModelEventItem). Single converters return null for a null DTO, and collection converters return
 * a new empty list for null or empty input and skip null results. Event items go through the
 * generic ToBaseEventModel, so a type derived from the item DTO and model can reuse the shared
 * mapping and then set its own fields.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters {
    public static class EventConverters {

        public static ModelEvent ToModel(this DtoEvent dto) {

                if (dto == null) {
                    return null;
                }

                var model = dto.ToBaseModel<ModelEvent, DtoEvent>();
                model.Id = dto.Id;
                model.OrgId = dto.OrgId;
                // Type and AssetDeviceType come in as bytes and are mapped to their CoreEnums
                // types through ByteToEnum.
                model.Type = dto.Type.ByteToEnum<CoreEnums.EventType>();
                model.AssetDeviceType = dto.AssetDeviceType.ByteToEnum<CoreEnums.AssetDeviceType>();
                model.Name = dto.Name;
                model.Selected = dto.Selected;
                model.IsDeviceEvent = dto.IsDeviceEvent;

                return model;
        }


        public static List<ModelEvent> ToModelCollection(this IList<DtoEvent> dtoList) {
            var list = new List<ModelEvent>();

            if (dtoList == null || dtoList.Count == 0) {
                return list;
            }

            foreach (var dto in dtoList) {
                var model = dto.ToModel();
                if (model != null) {
                    list.Add(model);
                }
            }

            return list;
        }

        /// <summary>
        /// T and TD must derive from the item model and DTO and have parameterless constructors,
        /// and the class-type constraint is what allows returning null for a null DTO.
        /// </summary>
        public static T ToBaseEventModel<T, TD>(this TD dto)
            where T : ModelEventItem, new()
            where TD : DtoEventItem, new() {

                if (dto == null) {
                    return null;
                }

                var model = dto.ToBaseModel<T, TD>();

                model.EventId = dto.EventId;
                model.Description = dto.Description;
                model.Duration = dto.Duration;
                model.ReturnedValue = dto.ReturnedValue;
                // StartTime, EndTime and Position are converted by their own ToModel overloads,
                // and TalsatixVisionLinks by a ToModelCollection overload.
                model.StartTime = dto.StartTime.ToModel();
                model.EndTime = dto.EndTime.ToModel();
                model.Position = dto.Position.ToModel();
                model.VideoId = dto.VideoId;
                model.PhotoId = dto.PhotoId;
                model.TalsatixVisionLinks = dto.TalsatixVisionLinks.ToModelCollection();
                model.ProviderType = dto.ProviderType;
                model.IsServerSideEvent = dto.IsServerSideEvent;
                model.ServerSideEventType = dto.ServerSideEventType.ByteToEnum<CoreEnums.ServerSideEventType>();
                model.LibraryEventType = dto.LibraryEventType.ByteToEnum<CoreEnums.LibraryEventType>();
                model.PreviousPositionId = dto.PreviousPositionId;
                model.CurrentPositionId = dto.CurrentPositionId;
                model.MovementPeriodStart = dto.MovementPeriodStart;
                model.MovementPeriodEnd = dto.MovementPeriodEnd;
                model.MovementDays = dto.MovementDays;
                model.HideEventValues = dto.HideEventValues;

                // ClipStatuses is always set to a fresh list, so callers get an empty list rather
                // than null when the DTO has none. If the DTO holds bytes for two statuses, the
                // list holds two enum values in the same order.
                model.ClipStatuses = new List<CoreEnums.ClipStatus>();
                if (dto.ClipStatuses != null) {
                    foreach (var status in dto.ClipStatuses) {
                        model.ClipStatuses.Add(status.ByteToEnum<CoreEnums.ClipStatus>());
                    }
                }

                return model;
        }

        public static ModelEventItem ToModel(this DtoEventItem dto) {
            // Calls the generic mapper with the base types, so an item converted here has only the
            // shared fields.
            return ToBaseEventModel<ModelEventItem, DtoEventItem>(dto);
        }

        public static List<ModelEventItem> ToModelCollection(this IList<DtoEventItem> dtoList) {
            var list = new List<ModelEventItem>();

            if (dtoList == null || dtoList.Count == 0) {
                return list;
            }

            foreach (var dto in dtoList) {
                var model = dto.ToModel();
                if (model != null) {
                    list.Add(model);
                }
            }

            return list;
        }

    }
}
