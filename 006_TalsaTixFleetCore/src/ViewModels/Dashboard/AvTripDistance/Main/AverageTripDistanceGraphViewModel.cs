/*
 * Graph settings for the average distance summary chart, with one-decimal axis labels.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance.Main
{
    public class AverageTripDistanceGraphViewModel : DashboardGraphBaseViewModel
    {
        public AverageTripDistanceGraphViewModel()
        {
            NumericalAxisLabelFormat = "%.1f";
        }
    }
}
