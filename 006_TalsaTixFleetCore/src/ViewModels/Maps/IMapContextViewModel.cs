/*
 * Contract for a map context that MvvmCross can bind to. It exposes observable annotation and
 * overlay sources. It starts up with its parent MapViewModel.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    using System.Threading.Tasks;
    using MvvmCross.ViewModels;
    using TMapViews.Models;

    public interface IMapContextViewModel : IMvxViewModel, IMvxNotifyPropertyChanged
    {
        void RaiseAllPropertiesChanged();

        MvxObservableCollection<IMapAnnotationViewModel> MapSource { get; }
        MvxObservableCollection<IBindingMapOverlay> OverlaySource { get; }

        Task Startup(MapViewModel parent);

        /// <summary>
        /// Reports a bool result, while ResetMap returns nothing.
        /// </summary>
        Task<bool> DoRefreshMap();
        void ResetMap();
    }
}
