/*
 * Summary widget for average trip distance per entity over the selected date period. Unlike the
 * details widgets, it requests data by entity type alone, with no day range. It plots every
 * returned item without ranking or filtering. Empty or all-zero results return false so that
 * nothing is drawn. The top label describes the chosen period rather than a specific day.
 */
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

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance.Main
{
    public class AverageTripDistanceViewModel :
        DashboardWidgetBaseViewModel<Fleet.Common.Models.DashboardAverageTripGraphEntity>
    {
        public AverageTripDistanceViewModel(
            IDashboardManager dashboardManager,
            IDropDown dropDown,
            ISystemActions systemActions,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService)
            : base(true, dropDown, systemActions, dashboardManager, logProvider, navigationService)
        {
        }

        public override bool IsViewingDetails => false;

        public override void SetupWidget()
        {
            Graph = Mvx.IoCConstruct<AverageTripDistanceGraphViewModel>();
            WidgetTitle = LanguageResolver.AverageTripDistance.ToUpperInvariant();
        }

        protected override bool IsWidgetDataRequestValid(CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType selectedDateType)
        {
            // Any date selection except None is accepted.
            return selectedDateType != CoreEnums.SelectedDateType.None;
        }

        protected override async Task<bool> ExecuteRefreshWidgetDataAsync(CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType selectedDateType)
        {
            var list = await DashboardManager.GetAverageTripDistanceCollectionAsync(entityType);

            // Averages are strings; only the exact texts "0" and "0.0" count as zero.
            if (list?.ItemCollection == null || list.ItemCollection.Count == 0 || list.ItemCollection.All(x => "0".Equals(x.AverageDistance.Value) || "0.0".Equals(x.AverageDistance.Value)))
                return false;

            var dataList = list.ItemCollection.Map<System.Collections.Generic.List<Fleet.Common.Models.DashboardAverageTripGraphEntity>>();

            // The unit shown on the Y axis comes from the first mapped item.
            GraphLabelY = $"{LanguageResolver.AverageTripDistanceTravelled} ({dataList.FirstOrDefault()?.Unit})";
            // The scale comes from AverageValue across all items, and the major step is derived
            // from that maximum.
            Graph.MaxValue = dataList.Max(x => x.AverageValue);
            Graph.MajorStep = dataList.ToMajorStepValue(Graph.MaxValue);
            DataList = dataList;
            // The top label is built from the date selection type because this request has no
            // start or end day.
            GraphLabelTop = Fleet.Common.Models.DashboardDateSelectionEntity.GetSelectedDateDisplayText(selectedDateType);

            return true;
        }
    }
}
