namespace TalsaTix.Fleet.Core.Routers.Interfaces
{
    using MvvmCross.Commands;
    using System.Collections.Generic;

    /// <summary>
    /// TabRouter contract.
    /// </summary>
    public interface ITabsRouter
    {
        /// <summary>
        /// Maps each route to its position index in the footer or drawer.
        /// </summary>
        Dictionary<TabRoute, int> TabRoutes { get; }
        KeyValuePair<TabRoute, int> ActiveTab { get; }
        /// <summary>
        /// Lets navigation return to the tab that was active before the current one.
        /// </summary>
        KeyValuePair<TabRoute, int> PreviousTab { get; }

        /// <summary>
        /// Navigates to the tab at the first position.
        /// </summary>
        IMvxAsyncCommand NavigateForFirstTabCommand { get; }
        /// <summary>
        /// Command to setup Footer or Drawer items with its ViewModels.
        /// </summary>
        IMvxAsyncCommand SetupTabsCommand { get; }
        /// <summary>
        /// Command to select an particular item by <see cref="TabRoute"/> and also navigate to its ViewModel.
        /// </summary>
        IMvxAsyncCommand<TabRoute> SelectTabWithNavigationCommand { get; }
        /// <summary>
        /// Selects a particular item by <see cref="TabRoute"/> and doesn't navigate to its ViewModel.
        /// </summary>
        IMvxCommand<TabRoute> SelectTabCommand { get; }
        /// <summary>
        /// Command to fire when the selected Footer or Drawer item has to reset.
        /// </summary>
        IMvxCommand ResetSelectedTabCommand { get; }
    }
}
