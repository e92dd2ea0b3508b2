/*
 * Converts the dashboard DTOs returned by the web API into client model objects. Each type has a
 * pair of extension methods. The single-item ToModel returns null for a null DTO. Otherwise it
 * takes the object that ToBaseModel builds from the DTO and copies that type's own fields onto it.
 * The matching ToModelCollection walks the DTO's ItemCollection in order, calls that ToModel on
 * each item and keeps only non-null results. A null input collection therefore yields an empty
 * model collection, never null. Nested values such as dates, distances and display texts go
 * through their own ToModel extensions instead of being copied directly.
 */
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    public static class DashboardConverters
    {
        #region Dashboard Event Type

        /// <summary>
        /// This method is private, so it is reached only through the event type ToModelCollection
        /// below; code outside this class cannot convert a single event type item.
        /// </summary>
        private static ModelDashboardDrivingEventType ToModel(this DtoDashboardDrivingEventType dto)
        {
            // A null item gives null here, and the collection loop then skips it instead of adding
            // it.
            if (dto == null) return null;

            // ToBaseModel supplies the model instance, and only the event type's own fields are
            // assigned after it, so any other field keeps whatever ToBaseModel set.
            var model = dto.ToBaseModel<ModelDashboardDrivingEventType, DtoDashboardDrivingEventType>();

            model.Count = dto.Count;
            model.EventTypeId = dto.EventTypeId;
            model.EventTypeName = dto.EventTypeName;
            model.Order = dto.Order;

            return model;
        }

        public static ModelDashboardDrivingEventTypeCollection ToModelCollection(this DtoDashboardDrivingEventTypeCollection dtoList)
        {
            // The result is created before the null check so the caller always receives a
            // collection; for a null dtoList it is simply empty.
            var modelList = new ModelDashboardDrivingEventTypeCollection();

            if (dtoList == null) return modelList;

            // Items are added in the DTO's order and duplicates are kept; the Order field is
            // copied per item but not used for sorting here.
            foreach (var dto in dtoList.ItemCollection)
            {
                var model = dto.ToModel();

                // Only null DTO items convert to null, so the output count is the input count
                // minus the null entries: five items with one null give four models.
                if (model != null)
                {
                    modelList.ItemCollection.Add(model);
                }
            }

            return modelList;
        }

        #endregion

        #region Dashboard Event Type Detail

        /// <summary>
        /// The per-entity counts and rank fields are copied one to one; nothing is recomputed, so
        /// EventCount, OtherEventCount and TotalEventCount arrive exactly as the server sent them.
        /// </summary>
        public static ModelDashboardDrivingEventTypeDetail ToModel(this DtoDashboardDrivingEventTypeDetail dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDashboardDrivingEventTypeDetail, DtoDashboardDrivingEventTypeDetail>();

            model.EntityId = dto.EntityId;
            model.EventId = dto.EventId;
            model.EventCount = dto.EventCount;
            model.TotalEventCount = dto.TotalEventCount;
            model.OtherEventCount = dto.OtherEventCount;
            model.Rank = dto.Rank;
            model.RankIndicator = dto.RankIndicator;
            model.EntityDescription = dto.EntityDescription;

            return model;
        }

        /// <summary>
        /// This follows the same pattern as the event type collection: null input gives an empty
        /// collection and null items are dropped.
        /// </summary>
        public static ModelDashboardDrivingEventTypeDetailCollection ToModelCollection(this DtoDashboardDrivingEventTypeDetailCollection dtoList)
        {
            var modelList = new ModelDashboardDrivingEventTypeDetailCollection();

            if (dtoList == null) return modelList;

            foreach (var dto in dtoList.ItemCollection)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.ItemCollection.Add(model);
                }
            }

            return modelList;
        }

        #endregion

        #region Dashboard Trip Duration Detail

        /// <summary>
        /// The dates and the duration display value go through their own ToModel extensions, while
        /// TotalDuration is copied raw, so the raw and display forms come from separate DTO fields
        /// and are not derived from each other here.
        /// </summary>
        public static ModelDashboardTripDurationDetail ToModel(this DtoDashboardTripDurationDetail dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDashboardTripDurationDetail, DtoDashboardTripDurationDetail>();

            model.EntityId = dto.EntityId;
            model.EntityDescription = dto.EntityDescription;
            model.StartDate = dto.StartDate.ToModel();
            model.EndDate = dto.EndDate.ToModel();
            model.RankIndicator = dto.RankIndicator;
            model.Rank = dto.Rank;
            model.TotalDuration = dto.TotalDuration;
            model.TotalDurationDisplay = dto.TotalDurationDisplay.ToModel();

            return model;
        }

        /// <summary>
        /// A null dtoList returns an empty collection, and entries whose conversion gives null are
        /// left out while the original order is kept.
        /// </summary>
        public static ModelDashboardTripDurationDetailCollection ToModelCollection(this DtoDashboardTripDurationDetailCollection dtoList)
        {
            var modelList = new ModelDashboardTripDurationDetailCollection();

            if (dtoList == null) return modelList;

            foreach (var dto in dtoList.ItemCollection)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.ItemCollection.Add(model);
                }
            }

            return modelList;
        }

        #endregion

        #region Dashboard Driving Event Export

        /// <summary>
        /// Only DateTime needs a nested conversion; the event value, unit, location and road speed
        /// limit pass through unchanged.
        /// </summary>
        public static ModelDashboardDrivingEventExport ToModel(this DtoDashboardDrivingEventExport dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDashboardDrivingEventExport, DtoDashboardDrivingEventExport>();

            model.AssetDescription = dto.AssetDescription;
            model.SystemUser = dto.SystemUser;
            model.DateTime = dto.DateTime.ToModel();
            model.EventType = dto.EventType;
            model.EventValue = dto.EventValue;
            model.EventValueUnit = dto.EventValueUnit;
            model.Location = dto.Location;
            model.RoadSpeedLimit = dto.RoadSpeedLimit;

            return model;
        }

        /// <summary>
        /// This follows the same null handling as the other collection converters: a null input
        /// gives an empty result and null items are skipped.
        /// </summary>
        public static ModelDashboardDrivingEventExportCollection ToModelCollection(this DtoDashboardDrivingEventExportCollection dtoList)
        {
            var modelList = new ModelDashboardDrivingEventExportCollection();

            if (dtoList == null) return modelList;

            foreach (var dto in dtoList.ItemCollection)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.ItemCollection.Add(model);
                }
            }

            return modelList;
        }

        #endregion

        #region Dashboard Trip Distance

        /// <summary>
        /// AverageDistance and TotalDistance are converted objects rather than plain numbers, and
        /// the average is taken from the DTO, not computed from TotalDistance divided by
        /// NumberOfTrips.
        /// </summary>
        public static ModelDashboardTripDistance ToModel(this DtoDashboardTripDistance dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDashboardTripDistance, DtoDashboardTripDistance>();

            model.AverageDistance = dto.AverageDistance.ToModel();
            model.TotalDistance = dto.TotalDistance.ToModel();
            model.NumberOfTrips = dto.NumberOfTrips;
            model.StartDate = dto.StartDate.ToModel();
            model.EndDate = dto.EndDate.ToModel();
            // DayOfWeek is copied raw alongside a display value that is converted separately, so
            // the two are not kept in step by this code.
            model.DayOfWeek = dto.DayOfWeek;
            model.DayOfWeekDisplay = dto.DayOfWeekDisplay.ToModel();

            return model;
        }

        /// <summary>
        /// Returns an empty collection for null input and skips items that convert to null, so the
        /// output is never longer than ItemCollection.
        /// </summary>
        public static ModelDashboardTripDistanceCollection ToModelCollection(this DtoDashboardTripDistanceCollection dtoList)
        {
            var modelList = new ModelDashboardTripDistanceCollection();

            if (dtoList == null) return modelList;

            foreach (var dto in dtoList.ItemCollection)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.ItemCollection.Add(model);
                }
            }

            return modelList;
        }

        #endregion

        #region Dashboard Trip Distance Detail

        /// <summary>
        /// This has the same shape as the trip duration detail above, but a converted TotalDistance
        /// takes the place of the raw and display duration pair.
        /// </summary>
        public static ModelDashboardTripDistanceDetail ToModel(this DtoDashboardTripDistanceDetail dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDashboardTripDistanceDetail, DtoDashboardTripDistanceDetail>();

            model.TotalDistance = dto.TotalDistance.ToModel();
            model.EntityId = dto.EntityId;
            model.EntityDescription = dto.EntityDescription;
            model.StartDate = dto.StartDate.ToModel();
            model.EndDate = dto.EndDate.ToModel();
            model.RankIndicator = dto.RankIndicator;
            model.Rank = dto.Rank;

            return model;
        }

        /// <summary>
        /// A null dtoList gives an empty collection, and null items are dropped in the loop.
        /// </summary>
        public static ModelDashboardTripDistanceDetailCollection ToModelCollection(this DtoDashboardTripDistanceDetailCollection dtoList)
        {
            var modelList = new ModelDashboardTripDistanceDetailCollection();

            if (dtoList == null) return modelList;

            foreach (var dto in dtoList.ItemCollection)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.ItemCollection.Add(model);
                }
            }

            return modelList;
        }

        #endregion

        #region Dashboard Trip Duration

        /// <summary>
        /// AverageDuration and TotalDuration are copied raw, but only the average has a display
        /// counterpart converted here.
        /// </summary>
        public static ModelDashboardTripDuration ToModel(this DtoDashboardTripDuration dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDashboardTripDuration, DtoDashboardTripDuration>();

            model.AverageDurationDisplay = dto.AverageDurationDisplay.ToModel();
            model.AverageDuration = dto.AverageDuration;
            model.TotalDuration = dto.TotalDuration;
            model.StartDate = dto.StartDate.ToModel();
            model.EndDate = dto.EndDate.ToModel();
            model.DayOfWeek = dto.DayOfWeek;
            model.DayOfWeekDisplay = dto.DayOfWeekDisplay.ToModel();

            return model;
        }

        /// <summary>
        /// This keeps the usual contract of an empty result for null input, with null entries
        /// skipped and order preserved.
        /// </summary>
        public static ModelDashboardTripDurationCollection ToModelCollection(this DtoDashboardTripDurationCollection dtoList)
        {
            var modelList = new ModelDashboardTripDurationCollection();

            if (dtoList == null) return modelList;

            foreach (var dto in dtoList.ItemCollection)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.ItemCollection.Add(model);
                }
            }

            return modelList;
        }

        #endregion

        #region Dashboard Trip Distance Export

        /// <summary>
        /// The trip start and end times and the distance go through nested ToModel calls, while
        /// both location values are copied directly.
        /// </summary>
        public static ModelDashboardTripDistanceExport ToModel(this DtoDashboardTripDistanceExport dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDashboardTripDistanceExport, DtoDashboardTripDistanceExport>();

            model.AssetDescription = dto.AssetDescription;
            model.SystemUser = dto.SystemUser;
            model.TripStart = dto.TripStart.ToModel();
            model.TripStartLocation = dto.TripStartLocation;
            model.TripEnd = dto.TripEnd.ToModel();
            model.TripEndLocation = dto.TripEndLocation;
            model.TripDistance = dto.TripDistance.ToModel();

            return model;
        }

        /// <summary>
        /// A null input yields an empty collection, and null items are not added.
        /// </summary>
        public static ModelDashboardTripDistanceExportCollection ToModelCollection(this DtoDashboardTripDistanceExportCollection dtoList)
        {
            var modelList = new ModelDashboardTripDistanceExportCollection();

            if (dtoList == null) return modelList;

            foreach (var dto in dtoList.ItemCollection)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.ItemCollection.Add(model);
                }
            }

            return modelList;
        }

        #endregion

        #region Dashboard Trip Duration Export

        /// <summary>
        /// This differs from the distance export only in TripDuration, which is copied raw rather
        /// than converted.
        /// </summary>
        public static ModelDashboardTripDurationExport ToModel(this DtoDashboardTripDurationExport dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDashboardTripDurationExport, DtoDashboardTripDurationExport>();

            model.AssetDescription = dto.AssetDescription;
            model.SystemUser = dto.SystemUser;
            model.TripStart = dto.TripStart.ToModel();
            model.TripStartLocation = dto.TripStartLocation;
            model.TripEnd = dto.TripEnd.ToModel();
            model.TripEndLocation = dto.TripEndLocation;
            model.TripDuration = dto.TripDuration;

            return model;
        }

        /// <summary>
        /// This is the last collection converter and behaves like the others: an empty result for
        /// null input, with null items filtered out.
        /// </summary>
        public static ModelDashboardTripDurationExportCollection ToModelCollection(this DtoDashboardTripDurationExportCollection dtoList)
        {
            var modelList = new ModelDashboardTripDurationExportCollection();

            if (dtoList == null) return modelList;

            foreach (var dto in dtoList.ItemCollection)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.ItemCollection.Add(model);
                }
            }

            return modelList;
        }

        #endregion
    }
}
