/*
 * Provides the details widget for driving events. It shows up to five ranked entries for the item
 * identified by EventId, chosen by rank indicator according to IsViewingLeast.
 * ExecuteRefreshWidgetDataAsync sets the toggle labels, fetches the details, keeps the full mapped
 * set in DataListFull and the five-entry selection in DataList, and scales the graph to the
 * largest Value1 + Value2. GetTotalValueAt reads that same summed value for one entry as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModels.Dashboard._Base;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities.Platform.System;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents.Details
{
    public class DrivingEventDetailsViewModel : DashboardWidgetBaseViewModel<DashboardGraphEntity>
    {
        public DrivingEventDetailsViewModel(IDropDown dropDown, 
                                            IDashboardManager dashboardManager,
                                            ISystemActions systemActions,
                                            IMvxLogProvider logProvider,
                                            IMvxNavigationService navigationService) : base(false, dropDown, systemActions, dashboardManager, logProvider, navigationService)
        {
        }
        
        #region Data-bindings

        public string OtherEventsLegendTitle => LanguageResolver.OtherEventsLegendTitle;

        /// <summary>
        /// Returns the sum of Value1 and Value2 for the entry at index, e.g. 3 and 2 give "5". An
        /// index beyond the list yields a null item and the text "0".
        /// </summary>
        public string GetTotalValueAt(int index)
        {
            var item = DataList.ElementAtOrDefault(index);
            if (item != null)
            {
                return (item.Value1 + item.Value2).ToString();
            }

            return "0";
        }

        #endregion

        /// <summary>
        /// Marks this as the details widget, paired with DrivingEventsViewModel in the same
        /// container.
        /// </summary>
        public override bool IsViewingDetails => true;

        #region Widget Setup

        public override void SetupWidget()
        {
            Graph = Mvx.IoCConstruct<DrivingEventDetailsGraphViewModel>();
            WidgetTitle = LanguageResolver.DrivingEvents.ToUpperInvariant();
            GraphLabelY = LanguageResolver.NumberOfEvents;
        }

        /// <summary>
        /// Every entity type and date type is accepted, including Custom, which the trip-duration
        /// summary widget refuses.
        /// </summary>
        protected override bool IsWidgetDataRequestValid(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType)
        {
            return true;
        }

        protected override async Task<bool> ExecuteRefreshWidgetDataAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType)
        {
            // EventId 0 returns false before any label update or fetch, leaving the previous data
            // in place.
            if (EventId == 0)
            {
                return false;
            }

            // Updates the titles
            ToogleLabel = SelectedEntityType == CoreEnums.EntityType.Vehicle ? LanguageResolver.ToogleVehicle.ToUpperInvariant() : LanguageResolver.ToogleUser.ToUpperInvariant();
            // The labels are set before the fetch, so they reflect SelectedEntityType and
            // IsViewingLeast even when the method later returns false.
            ToogleLabelHighlighted = IsViewingLeast ? LanguageResolver.LeastEvents.ToUpperInvariant() : LanguageResolver.MostEvents.ToUpperInvariant(); 

            // Data fetch & map
            var itemResult = await DashboardManager.GetDrivingEventDetailsCollectionByIdAsync(EventId, entityType);
            // A null result, a null or empty collection, or entries whose EventCount and
            // OtherEventCount are all 0 return false without changing DataListFull or DataList.
            if (itemResult?.ItemCollection == null || itemResult.ItemCollection.Count == 0 || itemResult.ItemCollection.All(x => x.EventCount == 0 && x.OtherEventCount == 0))
            {
                return false;
            }

            // DataListFull is replaced before filtering, so it is updated even if the filtered
            // list below is empty and the method returns false.
            DataListFull = itemResult.ItemCollection.Map<List<DashboardGraphEntity>>();
            // IsViewingLeast keeps entries whose RankIndicator is "t"; otherwise it keeps "b"
            // entries. Either set is ordered by Rank ascending and cut to five, e.g. eight
            // matching entries ranked 1 to 8 keep ranks 1 to 5.
            var list = IsViewingLeast ? DataListFull.Where(x => x.RankIndicator == "t").OrderBy(x => x.Rank).Take(5).ToList() : DataListFull.Where(x => x.RankIndicator == "b").OrderBy(x => x.Rank).Take(5).ToList();

            // With no entry carrying the required indicator, this returns false with DataList
            // unchanged; it also keeps Max from running on an empty list, which would throw.
            if (list.Count == 0)
                return false;

            // Max Value and Increment
            Graph.MaxValue = list.Max(x => x.Value1 + x.Value2);
            // The maximum is the largest Value1 + Value2, so an entry with 4 and 6 sets MaxValue
            // to 10, and the step is then derived from that maximum.
            Graph.MajorStep = list.ToMajorStepValue(Graph.MaxValue);

            DataList = list;
            return true;
        }
        #endregion
    }
}
