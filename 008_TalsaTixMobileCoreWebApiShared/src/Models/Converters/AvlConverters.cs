/*
 * Maps tracking DTOs received from the API into model objects. A track's fields are copied onto a
 * model built by ToBaseModel, and its positions go through the position collection converter,
 * which calls the single-position converter for each entry. Both collection converters share one
 * rule: null or empty input gives a new empty list, never null, and entries whose conversion
 * returns null are left out, so a list of three DTOs with one null yields two models.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters {
    public static class AvlConverters {
        public static ModelTrack ToModel(this DtoTrack dto) {

                if (dto == null) {
                    return null;
                }

                // The model instance comes from ToBaseModel, and the assignments below only fill
                // in the track-specific fields on it.
                var model = dto.ToBaseModel<ModelTrack, DtoTrack>();
                // A null Positions list becomes an empty list here rather than null.
                model.Positions = dto.Positions.ToModelCollection();
                model.TripId = dto.TripId;
                model.PositionId = dto.PositionId;
                model.IsAssetInTrip = dto.IsAssetInTrip;
                model.RefreshDataOrMap = dto.RefreshDataOrMap;
                return model;
        }

        public static IList<ModelTrack> ToModelCollection(this IList<DtoTrack> dtoList) {
                var list = new List<ModelTrack>();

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

        public static ModelTrackPosition ToModel(this DtoTrackPosition dto) {
            if (dto == null) {
                return null;
            }

            var model = dto.ToBaseModel<ModelTrackPosition, DtoTrackPosition>();

            model.Id = dto.Id;
            model.TimeStamp = dto.TimeStamp.ToModel();
            model.LatLng = dto.LatLng.ToModel();
            model.Address = dto.Address;
            model.Location = dto.Location;
            model.AssetId = dto.AssetId;
            model.DriverId = dto.DriverId;
            model.HeadingDegrees = dto.HeadingDegrees;
            model.Speed = dto.Speed.ToModel();
            // MovementStatus arrives as a byte and is turned into the MovementStatus enum by
            // ByteToEnum.
            model.MovementStatus = dto.MovementStatus.ByteToEnum<CoreEnums.MovementStatus>();

            return model;
        }

        public static List<ModelTrackPosition> ToModelCollection(this IList<DtoTrackPosition> dtoList) {
            var list = new List<ModelTrackPosition>();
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
