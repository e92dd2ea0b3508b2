using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard._Base
{
    /// <summary>
    /// Dashboard container base view model interface.
    /// </summary>
    public interface IDashboardContainerBaseViewModel
    {
        /// <summary>
        /// Refreshs the graphs.
        /// </summary>
        /// <returns>The graphs.</returns>
        Task RefreshGraphs();

        /// <summary>
        /// Refreshs the detail graphs.
        /// </summary>
        /// <returns>The detail graphs.</returns>
        Task RefreshDetailGraphs();

        /// <summary>
        /// Resets the detail graph when date range not supported.
        /// </summary>
        void ResetDetailGraphWhenDateRangeNotSupported();
    }
}
