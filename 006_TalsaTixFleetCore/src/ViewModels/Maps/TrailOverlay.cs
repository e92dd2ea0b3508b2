/*
 * Map overlay holding a bindable collection of position view models, with its location starting as
 * a new Binding2DLocation.
 */
using MvvmCross.ViewModels;
using TMapViews.Models;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    public class TrailOverlay : IBindingMapOverlay
    {
        public MvxObservableCollection<PositionViewModel> Points
        {
            get;
            set;
        }
        public I2DLocation Location { get; set;  } = new Binding2DLocation();
        public TrailOverlay(MvxObservableCollection<PositionViewModel> points)
        {
            // Keeps the caller's collection reference, so later changes to that collection appear
            // in the overlay.
            Points = points;
        }
    }
}
