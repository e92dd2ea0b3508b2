/*
 * Turns position, extended position and latitude/longitude DTOs into models, and
 * latitude/longitude models back into DTOs. Both position overloads of ToModel go through the
 * generic ToPositionBaseModel, which fills the fields every position shares. The extended overload
 * then adds asset, driver, movement and reading fields on top. Latitude/longitude conversion is
 * used for a position's LatLng and has list helpers in both directions. Every list helper returns
 * an empty list rather than null and leaves out null entries.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters
{
    public static class PositionConverters
    {
        /// <summary>
        /// TM and TD must derive from ModelPosition and DtoPosition and have parameterless
        /// constructors, so one routine can fill the shared position fields for any pair of
        /// position types. Callers set their own extra fields after it returns.
        /// </summary>
        public static TM ToPositionBaseModel<TM, TD>(this TD dto) where TM : ModelPosition, new() where TD : DtoPosition, new()
        {
            if (dto is null) { return null; }
            var model = dto.ToBaseModel<TM, TD>();
            model.TimeStamp = dto.TimeStamp.ToModel();
            // LatLng goes through the DtoLatitudeLongitude overload of ToModel in this class, so a
            // null LatLng stays null.
            model.LatLng = dto.LatLng.ToModel();
            model.Location = dto.Location; 
            model.ReverseGeo = dto.ReverseGeo;         
            return model;
        }



        public static ModelPosition ToModel(this DtoPosition dto)
        {
            return dto.ToPositionBaseModel<ModelPosition, DtoPosition>();
         
        }


        public static List<ModelPosition> ToModelCollection(this IList<DtoPosition> dtoList)
        {
            var list = new List<ModelPosition>();
            if (dtoList is null || dtoList.Count == 0) { return list; }
            foreach (var food in dtoList)
            {
                var dto = food.ToModel();

                if (dto != null)
                {
                    list.Add(dto);
                }
            }
            return list;
        }

        public static ModelPositionExtended ToModel(this DtoPositionExtended dto)
        {
            if (dto is null) { return null; }
            var model = dto.ToPositionBaseModel<ModelPositionExtended, DtoPositionExtended>();

            model.AssetId = dto.AssetId;
            model.DriverId = dto.DriverId;
            model.DriverName = dto.DriverName;

            model.Speed = dto.Speed.ToModel();
            model.HeadingDegrees = dto.HeadingDegrees.ToEmptyString();
            model.HeadingDescription = dto.HeadingDescription;
            model.MovementStatus = dto.MovementStatus.ByteToEnum<Enums.CoreEnums.MovementStatus>();
            model.IgnitionStatus = dto.IgnitionStatus.ByteToEnum<Enums.CoreEnums.IgnitionStatus>();
            model.ViewMode = dto.ViewMode;
            model.IsMbsPosition = dto.IsMbsPosition;
            model.DisplaySource = dto.DisplaySource;
            // GetValueOrDefault turns a null distance, altitude or age of reading into the default
            // value of its type, such as 0 for a number. After this, the model cannot tell a
            // missing reading from a zero one.
            model.DistanceSinceReading = dto.DistanceSinceReading.GetValueOrDefault();
            model.Altitude = dto.Altitude.GetValueOrDefault();
            model.AgeOfReading = dto.AgeOfReading.GetValueOrDefault();
            model.Odometer = dto.Odometer.ToModel();
            model.HeadingDirection = dto.HeadingDirection;

            return model;


        }


        public static List<ModelPositionExtended> ToModelCollection(this IList<DtoPositionExtended> dtoList)
        {
            var list = new List<ModelPositionExtended>();
            // Each DTO goes through the extended ToModel overload, so the resulting models carry
            // the driver and movement fields as well as the shared position fields.
            if (dtoList is null || dtoList.Count == 0) { return list; }
            foreach (var food in dtoList)
            {
                var dto = food.ToModel();

                if (dto != null)
                {
                    list.Add(dto);
                }
            }
            return list;
        }


        public static ModelLatitudeLongitude ToModel(this DtoLatitudeLongitude dto)
        {
            if (dto is null) { return null; }
            var model = dto.ToBaseModel<ModelLatitudeLongitude, DtoLatitudeLongitude>();

            model.Latitude = dto.Latitude;
            model.Longitude = dto.Longitude;
            model.Address = dto.Address;

            return model;
        }

        public static List<ModelLatitudeLongitude> ToModelCollection(this IList<DtoLatitudeLongitude> dtoList)
        {
            var list = new List<ModelLatitudeLongitude>();
            if (dtoList is null || dtoList.Count == 0) { return list; }
            foreach (var food in dtoList)
            {
                var dto = food.ToModel();

                if (dto != null)
                {
                    list.Add(dto);
                }
            }
            return list;
        }
        public static DtoLatitudeLongitude ToDto(this ModelLatitudeLongitude model)
        {
            if (model is null) { return null; }
            var dto = model.ToBaseDto<DtoLatitudeLongitude, ModelLatitudeLongitude>();

            dto.Latitude = model.Latitude;
            dto.Longitude = model.Longitude;
            dto.Address = model.Address;

            return dto;
        }

        public static List<DtoLatitudeLongitude> ToDtoCollection(this IList<ModelLatitudeLongitude> modelList)
        {
            var list = new List<DtoLatitudeLongitude>();
            if (modelList is null || modelList.Count == 0) { return list; }
            foreach (var food in modelList)
            {
                var dto = food.ToDto();

                // The check is on the source entry. A null entry gives a null DTO and is skipped,
                // while any other entry has its ToDto result added in input order.
                if (food != null)
                {
                    list.Add(dto);
                }
            }
            return list;
        }

    }
}
