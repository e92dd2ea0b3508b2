using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    /// <summary>
    /// One segment of a trip. Its ids are numeric, whereas DtoTrip uses string ids, so the two
    /// cannot be compared without conversion.
    /// </summary>
    [Serializable]
    public class DtoSubTrip : DtoBase
    {
        public DtoSubTrip()
        {

        }

        /// <summary>
        /// This TripId should be in the process of a current or completed trip.
        /// </summary>
        public long TripId { get; set; }

        /// <summary>
        /// This sub trip's Id.
        /// </summary>
        public long SubTripId { get; set; }

        /// <summary>
        /// This AssetId should be in the process of a current or completed trip.
        /// </summary>
        public long AssetId { get; set; }

        /// <summary>
        /// This DriverId should be in the process of a current or completed trip.
        /// </summary>
        public long DriverId { get; set; }

        /// <summary>
        /// The difference in times, between the EndPosition time, and the StartPosition time.
        /// This includes the asset engine on and off times but does nt include
        /// the stationary times between ignition cycles.
        /// </summary>
        public string Duration { get; set; }

        /// <summary>
        /// This is the time at which the asset began its engine on cycle for the period from the StartPosition
        /// time to the EndPosition time.
        /// </summary>
        public DtoZonedDateTime Depart { get; set; }

        /// <summary>
        /// This is the time at which the asset turned off its ignition or if still on, is the EndPosition time.
        /// </summary>
        public DtoZonedDateTime Halt { get; set; }

        /// <summary>
        /// The DistanceDto object used here is used to determine the distances which have passed in the trip.
        /// </summary>
        public DtoDistance Distance { get; set; }

        /// <summary>
        /// The SpeedDto object used here is used to determine the max speed which was recorded in the tratip.
        /// </summary>
        public DtoSpeed MaxSpeed { get; set; }

        /// <summary>
        /// The Odometer property is Used to record the distance of total travel to date for an asset.
        /// Please note, position doo not have to be linked to a trip, in which case the value will be 0.
        /// </summary>
        public DtoDistance Odometer { get; set; }

        /// <summary>
        /// The number of events will record the total number of events (Alert and Alerts) for a trip,
        /// based on how the last call to VehicleTrip returning all this data in detail.
        /// </summary>
        public int NumberOfEvents { get; set; }

        /// <summary>
        /// The starting position of the trip, latitude and longitude detailed. 
        /// Please note that if the asset is not positioned, this method will attempt to determine 
        /// and return a highest quality position around the start time to return from.
        /// </summary>
        public DtoPosition StartPosition { get; set; }

        /// <summary>
        /// The ending position of the trip, latitude and longitude detailed. 
        /// Please note that if the asset is not positioned, this method will attempt to determine 
        /// and return a highest quality position around the end time to return from.
        /// </summary>
        public DtoPosition EndPosition { get; set; }

        /// <summary>
        /// The DtoVolume object used here is used to determine the fuel usage.
        /// </summary>
        public DtoVolume FuelUsage { get; set; }

        /// <summary>
        /// The DtoConsumption object used here is used to determine fule consumption, with a further check 
        /// that the asset involved also had an OBDII fuel simulator configured.
        /// </summary>
        public DtoConsumption FuelConsumption { get; set; }

        /// <summary>
        /// Max values recorded  for the trip in the areas of speed, decceleration, acceleration and RPM.
        /// </summary>
        public DtoTripMaximums TripMaximums { get; set; }

        /// <summary>
        /// Scores recorded within the trip in areas of speed, braking, accelertion, RPM, greenband and excessive idling.
        /// </summary>
        public DtoTripScores TripScores { get; set; }

        /// <summary>
        /// Number of seconds spent in various trip sub-events..eg standing, idling, over speed etc
        /// </summary>
        public DtoTripTimes TripTimes { set; get; }

        /// <summary>
        /// This return flag is utilised to determine the classification chosen on the trip. 
        /// </summary>
        public DtoTripClassificationType Classification { set; get; }

        /// <summary>
        /// Any  notes for the trip, that are recorded in the external database table where available.
        /// </summary>
        public string Notes { get; set; }
    }
}
