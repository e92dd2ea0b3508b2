/*
 * Extends a map context with an observable event list and a settable selected event.
 */
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    public interface IEventMapContextViewModel : IMapContextViewModel
    {
        MvxObservableCollection<TripEventViewModel> EventList { get; set; }

        TripEventViewModel SelectedEvent { get; set; }
    }
}
