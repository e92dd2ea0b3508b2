/*
 * Pairs the average-trip-duration summary widget with its details widget in one dashboard
 * container. DashboardViewModel builds it with both widgets and drives it through the container
 * interface. The constructor stores the widgets in the base class's MainWidget and DetailsWidget
 * properties.
 */
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.ViewModels.Dashboard._Base;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration.Details;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration.Main;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration
{
    public class AverageTripDurationContainerViewModel : DashboardContainerBaseViewModel<DashboardAverageTripGraphEntity>
    {
        public AverageTripDurationContainerViewModel(
            AverageTripDurationViewModel mainWidget, 
            AverageTripDurationDetailsViewModel detailsWidget,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            // Both widgets must be assigned here, because the base constructor only receives the
            // log provider and navigation service.
            this.MainWidget = mainWidget;
            this.DetailsWidget = detailsWidget;
        }
    }
}
