/*
 * Shows the detailed total trip distance ranking for the selected day range. SetupWidget creates
 * the graph and title. Each refresh updates the toggle labels, fetches per-entity totals between
 * DayStart and DayEnd, and rejects empty or all-zero results. It then keeps at most five ranked
 * entries for the side being viewed and sizes the graph to them. A false return means there is
 * nothing to draw.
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

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance.Details
{
    public class AverageTripDistanceDetailsViewModel :
        DashboardWidgetBaseViewModel<Fleet.Common.Models.DashboardAverageTripGraphEntity>
    {
        public AverageTripDistanceDetailsViewModel(IDropDown dropDown,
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
            Graph = Mvx.IoCConstruct<AverageTripDistanceDetailsGraphViewModel>();
            WidgetTitle = LanguageResolver.TotalTripDistance.ToUpperInvariant();
        }

        protected override bool IsWidgetDataRequestValid(CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType selectedDateType)
        {
            // Accepts any date selection except None; the entity type plays no part.
            return selectedDateType != CoreEnums.SelectedDateType.None;
        }

        protected override async Task<bool> ExecuteRefreshWidgetDataAsync(CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType selectedDateType)
        {
            // Without both ends of the range there is nothing to request, so the manager is never
            // called.
            if(DayStart == null || DayEnd == null)
                return false;

            // The toggle names the other entity type: when drivers are shown it offers vehicles,
            // otherwise users.
            ToogleLabel = SelectedEntityType == CoreEnums.EntityType.Driver
                ? LanguageResolver.ToogleVehicle.ToUpperInvariant()
                : LanguageResolver.ToogleUser.ToUpperInvariant();

            ToogleLabelHighlighted = IsViewingLeast
                ? LanguageResolver.LeastDistance.ToUpperInvariant()
                : LanguageResolver.MostDistance.ToUpperInvariant();

            var list = await DashboardManager.GetAverageTripDistanceDetailsCollectionAsync(entityType, DayStart,
                DayEnd);

            // Distances arrive as strings, so only the exact texts "0" and "0.0" count as zero
            // here.
            if (list?.ItemCollection == null || list.ItemCollection.Count == 0 || list.ItemCollection.All(x => "0".Equals(x.TotalDistance.Value) || "0.0".Equals(x.TotalDistance.Value)))
                return false;

            // The full mapped list is kept so the least/most filter can be applied to it.
            DataListFull = list.ItemCollection.Map<List<Fleet.Common.Models.DashboardAverageTripGraphEntity>>();

            // The axis unit comes from the first item and is assumed to be shared by the whole
            // list.
            GraphLabelY = $"{LanguageResolver.DistanceTravelled} ({DataListFull.FirstOrDefault()?.Unit})";

            // Keeps entries marked "t" when viewing least and "b" otherwise, orders them by
            // ascending Rank and takes at most five.
            var filteredList = IsViewingLeast
                ? DataListFull.Where(x => x.RankIndicator == "t").OrderBy(x => x.Rank).Take(5).ToList()
                : DataListFull.Where(x => x.RankIndicator == "b").OrderBy(x => x.Rank).Take(5).ToList();

            // The side being viewed may have no entries even when the full list does.
            if (filteredList.Count == 0)
                return false;

            // The top label shows the start day's weekday name, two-digit day and full month name,
            // formatted in the current culture.
            GraphLabelTop = DayStart.DateTime.ToString("dddd dd MMMM");
            // The scale is taken from only the five shown entries, so the tallest bar reaches the
            // maximum.
            Graph.MaxValue = filteredList.Max(x => x.TotalValue);
            Graph.MajorStep = filteredList.ToMajorStepValue(Graph.MaxValue);
            DataList = filteredList;

            return true;
        }
    }
}
