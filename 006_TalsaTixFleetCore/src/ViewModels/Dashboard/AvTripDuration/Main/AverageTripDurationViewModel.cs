/*
 * Provides the summary widget for average trip duration. SetupWidget creates the graph model and
 * sets the title and Y-axis label. IsWidgetDataRequestValid rejects custom date ranges.
 * ExecuteRefreshWidgetDataAsync fetches per-entity averages from the dashboard manager, maps them
 * to graph entities, scales the graph and publishes the list. Both overrides return false when the
 * request or the data can't be shown.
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

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration.Main
{
    public class AverageTripDurationViewModel : DashboardWidgetBaseViewModel<DashboardAverageTripGraphEntity>
    {
        /// <summary>
        /// Passes true as the base's first argument, as the driving-events summary widget does; the
        /// details widget passes false.
        /// </summary>
        public AverageTripDurationViewModel(IDashboardManager dashboardManager, 
                                            IDropDown dropDown,
                                            ISystemActions systemActions,
                                            IMvxLogProvider logProvider,
                                            IMvxNavigationService navigationService) : base(true, dropDown, systemActions, dashboardManager, logProvider, navigationService)
        {
        }

        /// <summary>
        /// Marks this as the summary widget; the details side is a separate
        /// AverageTripDurationDetailsViewModel.
        /// </summary>
        public override bool IsViewingDetails => false;

        public override void SetupWidget()
        {
            Graph = Mvx.IoCConstruct<AverageTripDurationGraphViewModel>();
            WidgetTitle = LanguageResolver.AverageTripDuration.ToUpperInvariant();
            GraphLabelY = LanguageResolver.AverageHoursTraveled;
        }

        /// <summary>
        /// Only the Custom date type is refused; every entity type and every other date type is
        /// accepted.
        /// </summary>
        protected override bool IsWidgetDataRequestValid(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType)
        {
            if (selectedDateType == CoreEnums.SelectedDateType.Custom)
            {
                return false; 
            }

            return true; 
        }

        protected override async Task<bool> ExecuteRefreshWidgetDataAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType)
        {
            var itemResult = await DashboardManager.GetAverageTripDurationCollectionAsync(entityType);
            // A null result, a null or empty collection, or a collection whose durations are all
            // exactly 0.0 returns false before DataList or the graph scale is touched, so the
            // previous refresh's values stay in place.
            if (itemResult?.ItemCollection == null || itemResult.ItemCollection.Count == 0 || itemResult.ItemCollection.All(x => x.AverageDuration.Equals(0.0d)))
            {
                return false;
            }

            Graph.MaxValue = 0.0d;
            var list = itemResult.ItemCollection.Map<List<DashboardAverageTripGraphEntity>>();

            // Max Value and Increment
            Graph.MaxValue = list.Max(x => x.AverageValue);
            // The step is computed from the list and the maximum just assigned, so MaxValue must
            // be set first. The maximum is taken from the mapped AverageValue, while the zero
            // check above used the source AverageDuration.
            Graph.MajorStep = list.ToMajorStepValue(Graph.MaxValue);

            DataList = list;
            // The fetch above takes only entityType, so selectedDateType is used here only to
            // choose the top label text.
            GraphLabelTop = DashboardDateSelectionEntity.GetSelectedDateDisplayText(selectedDateType);
            return true;
        }
    }
}
