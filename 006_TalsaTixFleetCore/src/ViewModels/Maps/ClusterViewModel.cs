/*
 * Holds a group of favourites that share one map annotation, and tracks the group's selection,
 * follow and position flags and its location for map binding. Deselecting the group also deselects
 * a selected member, and every assignment to IsSelected asks the view to redraw the icon through
 * RedrawAnnotationIcon. OrderCluster sorts the members and rotates the list so that a selected
 * member comes first. It then replaces the collection with a new instance.
 */
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Linq;
using TMapViews.Models;
using TalsaTix.Fleet.Core.ViewModels.Favourites;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    public class ClusterViewModel : MvxViewModel, IMapAnnotationViewModel, IBindingMapAnnotation
    {
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // SetProperty raises a change only when the value differs, so the explicit raise
                // below makes listeners and the icon redraw fire on every assignment, including a
                // repeat of the same value.
                SetProperty(ref _isSelected, value);
                if (!_isSelected)
                {
                    // Only the first selected member is cleared, so deselecting the group hands
                    // the change down to that member.
                    var clusteredAnnotation = ClusteredAnnotations.FirstOrDefault(x => x.IsSelected);
                    if (clusteredAnnotation != null)
                    {
                        clusteredAnnotation.IsSelected = false;
                    }
                }
                RaisePropertyChanged(() => IsSelected);
                RedrawAnnotationIcon.Raise();
            }
        }

        public bool IsFollowed
        {
            get => _isFollowed;
            set => SetProperty(ref _isFollowed, value);
        }
        public bool IsMbsPosition
        {
            get => _isMbsPosition;
            set => SetProperty(ref _isMbsPosition, value);
        }
        public IMapAnnotationViewModel Instance { get => this; }
        public I2DLocation Location { get => _location; set => SetProperty(ref _location, value); }
        public MvxObservableCollection<FavouriteViewModel> ClusteredAnnotations
        {
            get => _clusteredAnnotations;
            set => SetProperty(ref _clusteredAnnotations, value);
        }
        public MvxInteraction RedrawAnnotationIcon { get; set; } = new MvxInteraction();

        private bool _isSelected;
        private bool _isFollowed;
        private bool _isMbsPosition;
        private I2DLocation _location;
        private MvxObservableCollection<FavouriteViewModel> _clusteredAnnotations = new MvxObservableCollection<FavouriteViewModel>();

        public void OrderCluster()
        {
            // False sorts before true, so members with an active trail come first, then followed
            // members, then the rest, each group ordered by name.
            var clusterAnnotations = ClusteredAnnotations.OrderBy(p => !p.IsTrailActive).ThenBy(p => !p.IsFollowed).ThenBy(p => p.Name).ToList();
            var selectedAnnotation = ClusteredAnnotations.FirstOrDefault(x => x.IsSelected);
            if (selectedAnnotation != null)
            {
                // Setting the group selected also raises the icon redraw.
                IsSelected = true;
                // Rotates the list until the selected member is first; that member came from the
                // same collection, so the loop ends. Example: sorted A, B, C with C selected
                // becomes B, C, A, then C, A, B.
                while (clusterAnnotations[0] != selectedAnnotation)
                {
                    var firstItem = clusterAnnotations[0];
                    clusterAnnotations.Remove(clusterAnnotations[0]);
                    clusterAnnotations.Add(firstItem);
                }
            }
            ClusteredAnnotations = new MvxObservableCollection<FavouriteViewModel>(clusterAnnotations);
        }
    }
}
