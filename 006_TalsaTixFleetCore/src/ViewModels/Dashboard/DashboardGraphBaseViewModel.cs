/*
 * Carries a graph's axis scale: major step, maximum value and a label format only subclasses can
 * set.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Dashboard
{
	public class DashboardGraphBaseViewModel
	{

		public double MajorStep { get; set; }
		public double MaxValue { get; set; }
		public string NumericalAxisLabelFormat { get; protected set; } = "%.0f";
	}
}
