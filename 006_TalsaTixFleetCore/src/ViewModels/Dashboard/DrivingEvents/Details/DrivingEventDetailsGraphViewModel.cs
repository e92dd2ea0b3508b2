/*
 * Graph model for the driving-event details widget; all its behaviour is inherited.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents.Details
{
    public class DrivingEventDetailsGraphViewModel : DashboardGraphBaseViewModel
    {
        public DrivingEventDetailsGraphViewModel()
        {
        }
    }
}
