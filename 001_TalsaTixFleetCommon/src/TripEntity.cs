/*
 * Holds one trip for an asset or driver: ids, duration, names, start and end times, distance,
 * speed, odometer and fuel figures with units, event and subtrip counts, start and end positions,
 * classification, comments and favourite icon. Each time is stored three ways: a local ISO string,
 * a time zone short code and a UTC ISO string. Numeric figures are held as strings beside separate
 * unit fields.
 */
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Fleet.Common
{
    public class TripEntity
    {
        public long TripId { get; set; }
        public long PrimaryId { get; set; }
        public long AssetId { get; set; }
        /// <summary>
        /// AssetId and DriverId are non-nullable, so a missing one reads as zero.
        /// </summary>
        public long DriverId { get; set; }

        public string Duration { get; set; }
        
        public string Name { get; set; }
        public string Description { get; set; }
        public string AssociatedName { get; set; }
        public string AssociatedDescription { get; set; }

        /// <summary>
        /// These give the trip's start time; the StartTimeStamp fields further down belong to the
        /// start position, and the two sets are assigned independently.
        /// </summary>
        public string StartTimeIsoDTStr { get; set; }
        public string StartTimeTZShortCode { get; set; }
        public string StartTimeUtcIsoDTStr { get; set; }

        public string EndTimeIsoDTStr { get; set; }
        public string EndTimeTZShortCode { get; set; }
        public string EndTimeUtcIsoDTStr { get; set; }

        #region Trip Details
        public string Distance { get; set; }
        public string DistanceUnit { get; set; }
        public string MaxSpeed { get; set; }
        public string MaxSpeedUnit { get; set; }
        public string Odometer { get; set; }
        public string OdometerUnit { get; set; }
        public string FuelConsumption { get; set; }
        public string FuelConsumptionUnit { get; set; }
        public int NumberOfEvents { get; set; }
        public int NumberOfSubTrips { get; set; }
        #endregion
        #region Trip Start Location
        /// <summary>
        /// The start coordinates default to zero, so check this flag before placing the start on a
        /// map.
        /// </summary>
        public bool HasStartPosition { get; set; }
        public string StartTimeStampIsoDTStr { get; set; }
        public string StartTimeStampTZShortCode { get; set; }
        public string StartTimeStampUtcIsoDTStr { get; set; }
        public double StartLatitude { get; set; }
        public double StartLongitude { get; set; }
        public double StartAltitude { get; set; }
        public string StartLocation { get; set; }
        public string StartReverseGeo { get; set; }
        #endregion
        #region Trip End Location
        /// <summary>
        /// The same rule applies to the end coordinates below.
        /// </summary>
        public bool HasEndPosition { get; set; }
        public string EndTimeStampIsoDTStr { get; set; }
        public string EndTimeStampTZShortCode { get; set; }
        public string EndTimeStampUtcIsoDTStr { get; set; }
        public double EndLatitude { get; set; }
        public double EndLongitude { get; set; }
        public double EndAltitude { get; set; }
        public string EndLocation { get; set; }
        public string EndReverseGeo { get; set; }
        #endregion

        public bool IsDriver { get; set; }
        public string ImageUrl { get; set; }
        public string MovementStatus { get; set; }

        public string Comments { get; set; }
        /// <summary>
        /// Classification carries the full entity, while TripClassificationId and
        /// TripClassificationName hold the id and name as separate strings; nothing here keeps them
        /// in step.
        /// </summary>
        public TripClassificationEntity Classification { get; set; }
        public string TripClassificationId { get; set; }
        public string TripClassificationName { get; set; }

        public ModelZonedDateTime StartDate { get; set; }
        public string FavouriteIcon { get; set; }
        public string FavouriteIconColour { get; set; }
    }
}
