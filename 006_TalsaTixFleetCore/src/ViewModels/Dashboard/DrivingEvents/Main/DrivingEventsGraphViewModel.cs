/*
 * Graph model for the driving-events summary widget; all behaviour is inherited.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents.Main
{
    public class DrivingEventsGraphViewModel : DashboardGraphBaseViewModel
    {
        public DrivingEventsGraphViewModel()
        {
        }
    }
}
