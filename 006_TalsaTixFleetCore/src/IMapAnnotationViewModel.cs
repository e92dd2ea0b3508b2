/*
 * Map annotation view model with selected, followed and position flags, plus an interaction used
 * to redraw its icon.
 */
using MvvmCross.ViewModels;
using TMapViews.Models;

namespace TalsaTix.Fleet.Core
{
    public interface IMapAnnotationViewModel : IBindingMapAnnotation
    {
        bool IsSelected { get; set; }
        bool IsFollowed { get; set; }
        bool IsMbsPosition { get; set; }
        MvxInteraction RedrawAnnotationIcon { get; set; }
    }
}
