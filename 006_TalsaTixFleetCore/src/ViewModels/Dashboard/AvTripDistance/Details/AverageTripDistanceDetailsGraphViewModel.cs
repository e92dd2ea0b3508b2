/*
 * Graph settings for the distance details chart; the axis labels show one decimal place.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance.Details
{
    public class AverageTripDistanceDetailsGraphViewModel : DashboardGraphBaseViewModel
    {
        public AverageTripDistanceDetailsGraphViewModel()
        {
            NumericalAxisLabelFormat = "%.1f";
        }
    }
}
