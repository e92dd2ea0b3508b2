/*
 * Extension methods that turn trip and sub-trip DTOs into models, one at a time or in lists, and
 * turn a trip update model into its DTO. Each single converter returns null for null input and
 * fills the base fields with ToBaseModel or ToBaseDto before copying its own. Nested values such
 * as times, distances, speeds, positions and fuel figures go through their own ToModel or ToDto
 * overloads.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;

public static class TripConverters
{
    public static ModelTrip ToModel(this DtoTrip dto)
    {
        if (dto == null)
        {
            return null;
        }

        var model = dto.ToBaseModel<ModelTrip, DtoTrip>();

        // The trip id is converted with ToLong here, while the sub-trip converter copies TripId as
        // it is.
        model.TripId = dto.TripId.ToLong();
        model.AssetId = dto.AssetId;
        model.DriverId = dto.DriverId;
        model.Duration = dto.Duration;
        model.StartTime = dto.StartTime.ToModel();
        model.EndTime = dto.EndTime.ToModel();
        model.Distance = dto.Distance.ToModel();
        model.MaxSpeed = dto.MaxSpeed.ToModel();
        model.Odometer = dto.Odometer.ToModel();
        model.NumberOfEvents = dto.NumberOfEvents;
        model.NumberOfSubTrips = dto.NumberOfSubTrips;
        model.StartPosition = dto.StartPosition.ToModel();
        model.EndPosition = dto.EndPosition.ToModel();
        model.FuelUsage = dto.FuelUsage.ToModel();
        model.FuelConsumption = dto.FuelConsumption.ToModel();
        model.Classification = dto.Classification.ToModel();
        model.Notes = dto.Notes;
        return model;
    }
        
    public static List<ModelTrip> ToModelCollection(this IList<DtoTrip> dtoList)
    {
        // Null or empty input gives an empty list. Null entries are dropped, so a list holding a
        // trip, null and another trip yields two models.
        var collection = new List<ModelTrip>();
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

    public static ModelSubTrip ToModel(this DtoSubTrip dto)
    {
        if (dto == null)
        {
            return null;
        }

        // Sub-trips map Depart and Halt where trips map StartTime and EndTime. They carry no
        // sub-trip count, classification or notes.
        var model = dto.ToBaseModel<ModelSubTrip, DtoSubTrip>();

        model.TripId = dto.TripId;
        model.SubTripId = dto.SubTripId;
        model.Duration = dto.Duration;
        model.Depart = dto.Depart.ToModel();
        model.Halt = dto.Halt.ToModel();
        model.Distance = dto.Distance.ToModel();
        model.MaxSpeed = dto.MaxSpeed.ToModel();
        model.Odometer = dto.Odometer.ToModel();
        model.NumberOfEvents = dto.NumberOfEvents;
        model.StartPosition = dto.StartPosition.ToModel();
        model.EndPosition = dto.EndPosition.ToModel();
        model.FuelUsage = dto.FuelUsage.ToModel();
        model.FuelConsumption = dto.FuelConsumption.ToModel();
        return model;
    }
        
    public static List<ModelSubTrip> ToModelCollection(this IList<DtoSubTrip> dtoList)
    {
        // Same rules as the trip list: the result is never null, and null DTOs in the input are
        // skipped.
        var collection = new List<ModelSubTrip>();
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

    public static DtoTripUpdate ToDto(this ModelTripUpdate model)
    {
        if (model == null)
        {
            return null;
        }

        // Only the ids, notes and classification are written after the base fields; the update DTO
        // takes nothing else from the model.
        var dto = model.ToBaseDto<DtoTripUpdate, ModelTripUpdate>();

        dto.Id = model.Id;
        dto.AssetId = model.AssetId;
        dto.DriverId = model.DriverId;
        dto.Notes = model.Notes;
        dto.Classification = model.Classification.ToDto();

        return dto;
    }
}
