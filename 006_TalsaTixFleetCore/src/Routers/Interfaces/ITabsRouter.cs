/*
 * Contract for tab routing: a map from each tab to its index, the active and previous tabs as
 * pairs from that map, and commands to set up the tabs, open the first tab, select a tab and
 * reset.
 */
namespace TalsaTix.Fleet.Core.Routers.Interfaces
{
    using MvvmCross.Commands;
    using System.Collections.Generic;

    public interface ITabsRouter
    {
        Dictionary<TabRoute, int> TabRoutes { get; }

        KeyValuePair<TabRoute, int> ActiveTab { get; }

        KeyValuePair<TabRoute, int> PreviousTab { get; }

        IMvxAsyncCommand NavigateForFirstTabCommand { get; }

        IMvxAsyncCommand SetupTabsCommand { get; }

        IMvxAsyncCommand<TabRoute> SelectTabWithNavigationCommand { get; }

        IMvxCommand<TabRoute> SelectTabCommand { get; }

        IMvxCommand ResetSelectedTabCommand { get; }
    }
}
