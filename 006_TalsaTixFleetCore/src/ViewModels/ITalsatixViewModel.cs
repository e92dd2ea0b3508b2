/*
 * Base contract for this app's MvvmCross view models: a navbar title, a loading flag, a permission
 * dictionary, app bar buttons, and awaitable close and settings navigation commands.
 */
using TalsaTix.Fleet.Core.Helpers.Dictionary;
using TalsaTix.Fleet.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels
{
    public interface ITalsatixViewModel : IMvxViewModel
    {
        string NavbarTitle { get; set; }
        bool IsLoading { get; set; }

		ObservableDictionary<int, bool> Permissions { get; }
        MvxObservableCollection<AppBarButtonViewModel> AppBarButtons { get; }

        IMvxAsyncCommand CloseCommand { get; }
        IMvxAsyncCommand NavigateToSettingsCommand { get; }
    }
}
