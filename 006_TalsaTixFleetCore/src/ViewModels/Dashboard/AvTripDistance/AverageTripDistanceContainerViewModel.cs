/*
 * Pairs the average trip distance summary widget with its details widget for the dashboard. The
 * base class refreshes both through MainWidget and DetailsWidget, so the constructor must assign
 * both before any refresh runs. Both widgets come from the container's injected arguments.
 */
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance.Details;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance.Main;
using TalsaTix.Fleet.Core.ViewModels.Dashboard._Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance
{
    public class AverageTripDistanceContainerViewModel :
        DashboardContainerBaseViewModel<DashboardAverageTripGraphEntity>
    {
        public AverageTripDistanceContainerViewModel(AverageTripDistanceViewModel mainWidget,
            AverageTripDistanceDetailsViewModel detailsWidget,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            MainWidget = mainWidget;
            DetailsWidget = detailsWidget;
        }
    }
}
