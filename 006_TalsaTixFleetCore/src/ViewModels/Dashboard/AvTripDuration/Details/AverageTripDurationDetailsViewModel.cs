/*
 * Shows the detailed trip duration ranking for the selected day range. It follows the same flow as
 * the distance details widget: guard the range, set the toggle labels, fetch per-entity data
 * between DayStart and DayEnd, then keep at most five ranked entries for the side being viewed.
 * Two things differ. The Y-axis label is fixed to hours once in SetupWidget. Durations are checked
 * for zero as values rather than as strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities.Platform.System;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration.Details
{
    public class AverageTripDurationDetailsViewModel :
        DashboardWidgetBaseViewModel<Fleet.Common.Models.DashboardAverageTripGraphEntity>
    {
        public AverageTripDurationDetailsViewModel(IDropDown dropDown,
            IDashboardManager dashboardManager,
            ISystemActions systemActions,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService)
            : base(false, dropDown, systemActions, dashboardManager, logProvider, navigationService)
        {
        }

        public override bool IsViewingDetails => true;

        public override void SetupWidget()
        {
            Graph = Mvx.IoCConstruct<AverageTripDurationDetailsGraphViewModel>();
            WidgetTitle = LanguageResolver.TotalTripDuration.ToUpperInvariant();
            // Set here once because, unlike distance, the unit does not depend on the fetched
            // data.
            GraphLabelY = LanguageResolver.HoursTraveled;
        }

        protected override bool IsWidgetDataRequestValid(CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType selectedDateType)
        {
            return selectedDateType != CoreEnums.SelectedDateType.None;
        }

        protected override async Task<bool> ExecuteRefreshWidgetDataAsync(CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType selectedDateType)
        {
            // Without both ends of the range the manager is not called and nothing is drawn.
            if(DayStart == null || DayEnd == null)
                return false;

            // The toggle offers vehicles when drivers are shown, otherwise users.
            ToogleLabel = SelectedEntityType == CoreEnums.EntityType.Driver
                ? LanguageResolver.ToogleVehicle.ToUpperInvariant()
                : LanguageResolver.ToogleUser.ToUpperInvariant();

            ToogleLabelHighlighted = IsViewingLeast
                ? LanguageResolver.LeastDuration.ToUpperInvariant()
                : LanguageResolver.MostDuration.ToUpperInvariant();

            var list = await DashboardManager.GetAverageTripDurationDetailsCollectionAsync(entityType, DayStart,
                DayEnd);

            // The zero test uses int 0's Equals, so it matches only TotalDuration values that are
            // boxed ints equal to 0.
            if (list?.ItemCollection == null || list.ItemCollection.Count == 0 || list.ItemCollection.All(x => 0.Equals(x.TotalDuration)))
                return false;

            DataListFull = list.ItemCollection.Map<List<Fleet.Common.Models.DashboardAverageTripGraphEntity>>();

            // Entries marked "t" are kept when viewing least and "b" otherwise, ordered by
            // ascending Rank, five at most.
            var filteredList = IsViewingLeast
                ? DataListFull.Where(x => x.RankIndicator == "t").OrderBy(x => x.Rank).Take(5).ToList()
                : DataListFull.Where(x => x.RankIndicator == "b").OrderBy(x => x.Rank).Take(5).ToList();

            if (filteredList.Count == 0)
                return false;

            // The top label shows the range's start day as weekday, day and month.
            GraphLabelTop = DayStart.DateTime.ToString("dddd dd MMMM");
            Graph.MaxValue = filteredList.Max(x => x.AverageValue);
            Graph.MajorStep = filteredList.ToMajorStepValue(Graph.MaxValue);
            DataList = filteredList;

            return true;
        }
    }
}
