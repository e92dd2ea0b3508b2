/*
 * Pairs the driving-events summary widget with its details widget under one dashboard container.
 * DashboardViewModel creates it first in its list. The constructor stores both widgets in the
 * base's MainWidget and DetailsWidget properties for use through the container interface.
 */
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.ViewModels.Dashboard._Base;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents.Details;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents.Main;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents
{
    public class DrivingEventsContainerViewModel : DashboardContainerBaseViewModel<DashboardGraphEntity>
    {
        public DrivingEventsContainerViewModel(
            DrivingEventsViewModel mainWidget,
            DrivingEventDetailsViewModel detailsWidget,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            this.MainWidget = mainWidget;
            this.DetailsWidget = detailsWidget;
        }
    }
}
