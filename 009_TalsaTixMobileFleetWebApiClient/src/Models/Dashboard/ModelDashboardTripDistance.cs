/*
 * Plain data models for dashboard trip reports, in two families, trip distance and trip duration.
 * Each family has three kinds of row: per-period summary rows, ranked detail rows keyed by an
 * entity, and per-trip export rows, each with a collection class that wraps a list of them. No
 * class has behaviour beyond property storage and constructors, and every collection constructor
 * creates its lists up front. The date-range and display objects are not set by any constructor
 * here and stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;

using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard
{
    #region Base Models
    #region Trip Distance
    #region Collection
    /// <summary>
    /// ModelDashboardTripDistance
    /// </summary>
    /// <remarks>
    /// <see cref="ModelDashboardTripDistance"/>
    /// </remarks>
    public class ModelDashboardTripDistance : ModelBase
    {
        #region Properties
        /// <summary>
        /// Distances are held as ModelDistance objects rather than raw numbers, unlike the duration
        /// models below, which pair a double with a ModelTimeParts display value.
        /// </summary>
        public ModelDistance AverageDistance { get; set; }
        public ModelDistance TotalDistance { get; set; }
        public int NumberOfTrips { get; set; }
        public ModelZonedDateTime StartDate { get; set; }
        public ModelZonedDateTime EndDate { get; set; }
        /// <summary>
        /// The day of week is kept twice, as a raw string and as DayOfWeekDisplay parts; nothing
        /// here keeps the two in step, so whoever fills one must fill the other.
        /// </summary>
        public string DayOfWeek { get; set; }
        public ModelDateTimeParts DayOfWeekDisplay { get; set; }
        #endregion
        #region Constructors
        #endregion
        #region Methods
        #endregion
    }
    /// <summary>
    /// ModelDashboardTripDistanceCollection
    /// </summary>
    /// <remarks>
    /// <see cref="ModelBase"/>
    /// </remarks>
    public class ModelDashboardTripDistanceCollection : ModelBase
    {
        #region Properties
        /// <summary>
        /// The constructor sets this to an empty list, so a freshly built collection can be
        /// iterated without a null check; the public setter can still replace it with null.
        /// </summary>
        public List<ModelDashboardTripDistance> ItemCollection { get; set; }
        /// <summary>
        /// The date range bounds are not set by the constructor and stay null until assigned.
        /// </summary>
        public ModelDateTimeParts DateRangeStart { get; set; }
        public ModelDateTimeParts DateRangeEnd { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor(s)
        /// </summary>
        public ModelDashboardTripDistanceCollection()
        {
            // Only ItemCollection is created here; this collection has no Organisation or site
            // list, unlike the distance detail and export collections.
            ItemCollection = new List<ModelDashboardTripDistance>();
        }
        #endregion
        #region Methods
        #endregion
    }
    #endregion
    #region Details
    /// <summary>
    /// ModelDashboardTripDistanceDetail
    /// </summary>
    /// <remarks>
    /// <see cref="ModelDashboardTripDistanceDetail"/>
    /// </remarks>
    public class ModelDashboardTripDistanceDetail : ModelBase
    {
        #region Properties
        /// <summary>
        /// Detail rows are keyed by EntityId and its description instead of by DayOfWeek as the
        /// summary rows are.
        /// </summary>
        public long EntityId { get; set; }
        public string EntityDescription { get; set; }
        public ModelDistance TotalDistance { get; set; }
        public ModelZonedDateTime StartDate { get; set; }
        public ModelZonedDateTime EndDate { get; set; }
        /// <summary>
        /// Rank is Int16, so values run from -32768 to 32767; RankIndicator is a separate string
        /// that this code never derives from Rank.
        /// </summary>
        public Int16 Rank { get; set; }
        public string RankIndicator { get; set; }
        #endregion
        #region Constructors
        #endregion
        #region Methods
        #endregion
    }
    /// <summary>
    /// ModelDashboardTripDistanceDetailCollection
    /// </summary>
    /// <remarks>
    /// <see cref="ModelBase"/>
    /// </remarks>
    public class ModelDashboardTripDistanceDetailCollection : ModelBase
    {
        #region Properties
        public List<ModelDashboardTripDistanceDetail> ItemCollection { get; set; }
        /// <summary>
        /// Organisation and SiteNameCollection appear on the distance detail and export collections
        /// but not on the distance summary collection.
        /// </summary>
        public string Organisation { get; set; }
        public List<string> SiteNameCollection { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor(s)
        /// </summary>
        public ModelDashboardTripDistanceDetailCollection()
        {
            // Both lists start empty so callers can add items or site names straight away.
            ItemCollection = new List<ModelDashboardTripDistanceDetail>();
            SiteNameCollection = new List<string>();
        }
        #endregion
        #region Methods
        #endregion
    }
    #endregion
    #region Exports
    /// <summary>
    /// ModelDashboardTripDistanceExport
    /// </summary>
    /// <remarks>
    /// <see cref="ModelDashboardTripDistanceExport"/>
    /// </remarks>
    public class ModelDashboardTripDistanceExport : ModelBase
    {
        #region Properties
        /// <summary>
        /// Each export row describes one trip, with start and end time and location as separate
        /// fields; the distance stays a ModelDistance here.
        /// </summary>
        public string AssetDescription { get; set; }
        public string SystemUser { get; set; }
        public ModelZonedDateTime TripStart { get; set; }
        public string TripStartLocation { get; set; }
        public ModelZonedDateTime TripEnd { get; set; }
        public string TripEndLocation { get; set; }
        public ModelDistance TripDistance { get; set; }
        #endregion
        #region Constructors
        #endregion
        #region Methods
        #endregion
    }
    /// <summary>
    /// ModelDashboardTripDistanceExportCollection
    /// </summary>
    /// <remarks>
    /// <see cref="ModelBase"/>
    /// </remarks>
    public class ModelDashboardTripDistanceExportCollection : ModelBase
    {
        #region Properties
        public List<ModelDashboardTripDistanceExport> ItemCollection { get; set; }
        public string Organisation { get; set; }
        public List<string> SiteNameCollection { get; set; }
        public ModelDateTimeParts DateRangeStart { get; set; }
        public ModelDateTimeParts DateRangeEnd { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor(s)
        /// </summary>
        public ModelDashboardTripDistanceExportCollection()
        {
            // Same initialisation as the detail collection; DateRangeStart and DateRangeEnd are
            // left null.
            ItemCollection = new List<ModelDashboardTripDistanceExport>();
            SiteNameCollection = new List<string>();
        }
        #endregion
        #region Methods
        #endregion
    }
    #endregion
    #endregion
    #region Trip Duration
    #region Collection
    /// <summary>
    /// ModelDashboardTripDuration
    /// </summary>
    /// <remarks>
    /// <see cref="ModelDashboardTripDuration"/>
    /// </remarks>
    public class ModelDashboardTripDuration : ModelBase
    {
        #region Properties
        /// <summary>
        /// Durations are plain doubles with no unit stated in this code; the Display properties
        /// carry a ModelTimeParts form, and nothing here links the two.
        /// </summary>
        public double AverageDuration { get; set; }
        public ModelTimeParts AverageDurationDisplay { get; set; }
        /// <summary>
        /// TotalDuration has no display counterpart on this row, unlike AverageDuration.
        /// </summary>
        public double TotalDuration { get; set; }
        public ModelZonedDateTime StartDate { get; set; }
        public ModelZonedDateTime EndDate { get; set; }
        public string DayOfWeek { get; set; }
        public ModelDateTimeParts DayOfWeekDisplay { get; set; }
        #endregion
        #region Constructors
        #endregion
        #region Methods
        #endregion
    }
    /// <summary>
    /// ModelDashboardTripDurationCollection
    /// </summary>
    /// <remarks>
    /// <see cref="ModelBase"/>
    /// </remarks>
    public class ModelDashboardTripDurationCollection : ModelBase
    {
        #region Properties
        public List<ModelDashboardTripDuration> ItemCollection { get; set; }
        public ModelDateTimeParts DateRangeStart { get; set; }
        public ModelDateTimeParts DateRangeEnd { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor(s)
        /// </summary>
        public ModelDashboardTripDurationCollection()
        {
            // Only ItemCollection is created; DateRangeStart and DateRangeEnd stay null until
            // assigned.
            ItemCollection = new List<ModelDashboardTripDuration>();
        }
        #endregion
        #region Methods
        #endregion
    }
    #endregion
    #region Details
    /// <summary>
    /// ModelDashboardTripDurationDetail
    /// </summary>
    /// <remarks>
    /// <see cref="ModelDashboardTripDurationDetail"/>
    /// </remarks>
    public class ModelDashboardTripDurationDetail : ModelBase
    {
        #region Properties
        public long EntityId { get; set; }
        public string EntityDescription { get; set; }
        /// <summary>
        /// On detail rows the total duration does get a ModelTimeParts display value, following the
        /// pattern AverageDuration uses on the summary row.
        /// </summary>
        public double TotalDuration { get; set; }
        public ModelTimeParts TotalDurationDisplay { get; set; }
        public ModelZonedDateTime StartDate { get; set; }
        public ModelZonedDateTime EndDate { get; set; }
        public Int16 Rank { get; set; }
        public string RankIndicator { get; set; }
        #endregion
        #region Constructors
        #endregion
        #region Methods
        #endregion
    }
    /// <summary>
    /// ModelDashboardTripDurationDetailCollection
    /// </summary>
    /// <remarks>
    /// <see cref="ModelBase"/>
    /// </remarks>
    public class ModelDashboardTripDurationDetailCollection : ModelBase
    {
        #region Properties
        /// <summary>
        /// This collection carries only the item list, with no organisation, site names or date
        /// range, unlike the distance detail collection.
        /// </summary>
        public List<ModelDashboardTripDurationDetail> ItemCollection { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor(s)
        /// </summary>
        public ModelDashboardTripDurationDetailCollection()
        {
            ItemCollection = new List<ModelDashboardTripDurationDetail>();
        }
        #endregion
        #region Methods
        #endregion
    }
    #endregion
    #region Exports
    /// <summary>
    /// ModelDashboardTripDurationExport
    /// </summary>
    /// <remarks>
    /// <see cref="ModelDashboardTripDurationExport"/>
    /// </remarks>
    public class ModelDashboardTripDurationExport : ModelBase
    {
        #region Properties
        public string AssetDescription { get; set; }
        public string SystemUser { get; set; }
        public ModelZonedDateTime TripStart { get; set; }
        public string TripStartLocation { get; set; }
        public ModelZonedDateTime TripEnd { get; set; }
        public string TripEndLocation { get; set; }
        /// <summary>
        /// TripDuration is a string here, not a double or ModelTimeParts, so the row holds text
        /// rather than a number, and any conversion from the double durations happens outside these
        /// classes.
        /// </summary>
        public string TripDuration { get; set; }
        #endregion
        #region Constructors
        #endregion
        #region Methods
        #endregion
    }
    /// <summary>
    /// ModelDashboardTripDurationExportCollection
    /// </summary>
    /// <remarks>
    /// <see cref="ModelBase"/>
    /// </remarks>
    public class ModelDashboardTripDurationExportCollection : ModelBase
    {
        #region Properties
        /// <summary>
        /// Mirrors ModelDashboardTripDistanceExportCollection property for property, apart from the
        /// item type.
        /// </summary>
        public List<ModelDashboardTripDurationExport> ItemCollection { get; set; }
        public string Organisation { get; set; }
        public List<string> SiteNameCollection { get; set; }
        public ModelDateTimeParts DateRangeStart { get; set; }
        public ModelDateTimeParts DateRangeEnd { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor(s)
        /// </summary>
        public ModelDashboardTripDurationExportCollection()
        {
            // Both lists start empty; the date range bounds are not set here.
            ItemCollection = new List<ModelDashboardTripDurationExport>();
            SiteNameCollection = new List<string>();
        }
        #endregion
        #region Methods
        #endregion
    }
    #endregion
    #endregion
    #endregion
}
