/*
 * Contract for favourites screens: an awaitable fetch, two plain ICommand actions, search text, a
 * pull-to-refresh flag and a filtered observable list.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TalsaTix.Fleet.Core.ViewModels.Favourites
{
    public interface IFavouritesBaseViewModel : ITalsatixViewModel
    {
        /// <summary>
        /// fetchFromApi defaults to false.
        /// </summary>
        Task FetchFavouritesAsync(bool fetchFromApi = false);

		ICommand QuickSelectionsCommand { get; }
        ICommand AddFavouriteCommand { get; }

		string SearchString { get; set; }
        bool PullToRefresh { get; set; }

        MvxObservableCollection<FavouriteViewModel> FilteredList { get; }
    }
}
