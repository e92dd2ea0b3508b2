/*
 * Provides the summary widget for driving events. SetupWidget creates the graph model and sets the
 * title and Y-axis label. IsWidgetDataRequestValid accepts every entity and date type.
 * ExecuteRefreshWidgetDataAsync fetches event counts for the entity type, maps them to graph
 * entities, scales the graph from the largest Value1 and publishes the list. GetValueAt gives one
 * entry's Value1 as text for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModels.Dashboard._Base;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities.Platform.System;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents.Main
{
    public class DrivingEventsViewModel : DashboardWidgetBaseViewModel<Fleet.Common.Models.DashboardGraphEntity>
    {
        public DrivingEventsViewModel(
            IDashboardManager dashboardManager,
            IDropDown dropDown,
            ISystemActions systemActions,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) : base(true, dropDown, systemActions, dashboardManager, logProvider, navigationService)
        {
        }

        /// <summary>
        /// An index beyond the list yields an empty string, whereas the details widget's
        /// GetTotalValueAt returns "0" in that case.
        /// </summary>
        public string GetValueAt(int index)
        {
            var item = DataList.ElementAtOrDefault(index);
            if (item != null)
            {
                return item.Value1.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Marks this as the summary widget; DrivingEventDetailsViewModel is the details side.
        /// </summary>
        public override bool IsViewingDetails => false;

        public override void SetupWidget()
        {
            Graph = Mvx.IoCConstruct<DrivingEventsGraphViewModel>();
            WidgetTitle = LanguageResolver.DrivingEvents.ToUpperInvariant();
            GraphLabelY = LanguageResolver.NumberOfEvents;
        }

        /// <summary>
        /// No date type is refused here, Custom included.
        /// </summary>
        protected override bool IsWidgetDataRequestValid(Mobile.Core.WebApi.Shared.Enums.CoreEnums.EntityType entityType, 
                                                         Mobile.Core.WebApi.Shared.Enums.CoreEnums.SelectedDateType selectedDateType)
        {
            return true; 
        }

        protected override async Task<bool> ExecuteRefreshWidgetDataAsync(Mobile.Core.WebApi.Shared.Enums.CoreEnums.EntityType entityType,
                                                                          Mobile.Core.WebApi.Shared.Enums.CoreEnums.SelectedDateType selectedDateType)
        {
            // Only entityType is sent to the manager, so the selected date type doesn't change the
            // request made here.
            var itemResult = await DashboardManager.GetDrivingEventsAsync(entityType);
            // A null result, a null or empty collection, or counts that are all zero return false
            // before DataList or the graph scale change, so the previous refresh's values remain.
            if (itemResult?.ItemCollection == null || itemResult.ItemCollection.Count == 0 || itemResult.ItemCollection.All(x => x.Count == 0))
            {
                return false;
            }

            var list = itemResult.ItemCollection.Map<List<TalsaTix.Fleet.Common.Models.DashboardGraphEntity>>();

            // Max Value and Increment
            Graph.MaxValue = list.Max(x => x.Value1);
            // MaxValue, taken from the largest Value1, must be assigned before this line, because
            // the step is derived from it.
            Graph.MajorStep = list.ToMajorStepValue(Graph.MaxValue);

            // DataList is assigned only after the scale is set, and only on this successful path.
            DataList = list;
            return true;
        }
    }
}
