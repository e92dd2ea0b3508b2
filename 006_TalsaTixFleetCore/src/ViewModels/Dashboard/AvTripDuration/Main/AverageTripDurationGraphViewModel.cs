/*
 * Graph model for the trip-duration summary widget; SetupWidget creates it, and all its behaviour
 * is inherited.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration.Main
{
    public class AverageTripDurationGraphViewModel : DashboardGraphBaseViewModel
    {
        public AverageTripDurationGraphViewModel()
        {
        }
    }
}
