/*
 * Contract for a refreshable selection list: FilteredList holds the visible ISelection items
 * alongside a search string, a selected-count display string, loading and refreshing flags, and
 * their commands.
 */
using System.Windows.Input;
using TalsaTix.Fleet.Core.ViewModels;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core
{
    public interface ISelections
    {
        ICommand SelectedCommand { get; }
        MvxObservableCollection<ISelection> FilteredList { get; }
        string SearchString { get; set; }
        string SelectedCount { get; }
        bool IsLoading { get; set; }
        IMvxCommand RefreshCommand { get; }
        bool IsRefreshing { get; set; }
    }
}
