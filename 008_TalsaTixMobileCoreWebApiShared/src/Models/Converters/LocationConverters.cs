/*
 * Maps location details between the model form and the DTO form in both directions, with a list
 * helper for the DTO-to-model side. Each direction starts from the object returned by ToBaseDto or
 * ToBaseModel and then copies the location fields onto it. Nested values such as location type,
 * shape type, colour and points go through their own converters. Radius, Opacity and ShapeId cross
 * over through paired helpers: ToIntNullable, ToDecimal and ToLong one way, ToEmptyString the
 * other. A change to one direction therefore needs the matching change in the other.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters
{
    public static class LocationConverters
    {
        public static DtoLocationDetail ToDto(this ModelLocationDetail model)
        {
            // A null model gives a null DTO, so a nested or optional location can be converted
            // without a separate check by the caller.
            if (model == null) { return null; }
            var dto = model.ToBaseDto<DtoLocationDetail, ModelLocationDetail>();

            dto.Id = model.Id;
            dto.OrgId = model.OrgId;
            dto.Name = model.Name;
            dto.Address = model.Address;
            dto.LocationType = model.LocationType.ToDto();
            dto.ShapeType = model.ShapeType.ToDto();
            dto.ColourName = model.ColourName.ToDto();
            dto.IncludeInEventNotifications = model.IncludeInEventNotifications;
            dto.Radius = model.Radius.ToIntNullable();
            dto.Opacity = model.Opacity.ToDecimal();
            dto.ShapeId = model.ShapeId.ToLong();
            dto.CentrePoint = model.CentrePoint.ToDto();
            dto.LowerRightPoint = model.LowerRightPoint.ToDto();
            dto.UpperLeft = model.UpperLeft.ToDto();
            dto.PolyPoints = model.PolyPoints.ToDtoCollection();

            return dto;
        }


        public static ModelLocationDetail ToModel(this DtoLocationDetail dto)
        {
            if (dto == null) { return null; }
            var model = dto.ToBaseModel<ModelLocationDetail, DtoLocationDetail>();

            model.Id = dto.Id;
            model.OrgId = dto.OrgId;
            model.Name = dto.Name;
            model.Address = dto.Address;
            model.LocationType = dto.LocationType.ToModel();
            model.ShapeType = dto.ShapeType.ToModel();
            model.ColourName = dto.ColourName.ToModel();
            model.IncludeInEventNotifications = dto.IncludeInEventNotifications;
            model.Radius = dto.Radius.ToEmptyString();
            model.Opacity = dto.Opacity.ToEmptyString();
            model.ShapeId = dto.ShapeId.ToEmptyString();
            model.CentrePoint = dto.CentrePoint.ToModel();
            model.LowerRightPoint = dto.LowerRightPoint.ToModel();
            model.UpperLeft = dto.UpperLeft.ToModel();
            model.PolyPoints = dto.PolyPoints.ToModelCollection();

            return model;
        }

        public static List<ModelLocationDetail> ToModelCollection(this IList<DtoLocationDetail> dtoList)
        {
            var list = new List<ModelLocationDetail>();
            // The result is never null. A null or empty input list gives an empty list. Null
            // entries are skipped because ToModel returns null for them, so a list holding only
            // nulls also gives an empty list.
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


    }
}
