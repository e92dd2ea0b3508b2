/*
 * Graph model for the trip-duration details widget; it has no members and inherits everything from
 * DashboardGraphBaseViewModel.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration.Details
{
    public class AverageTripDurationDetailsGraphViewModel : DashboardGraphBaseViewModel
    {
        public AverageTripDurationDetailsGraphViewModel()
        {
        }
    }
}
