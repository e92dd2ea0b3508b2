/*
 * A map annotation model for one recorded position. It carries the location, display names,
 * timestamps, trip options and follow flags. Changing IsSelected raises RedrawAnnotationIcon,
 * which lets a subscribed map view redraw that marker's icon to show the selection state.
 */
using System;
using TalsaTix.Fleet.Common;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using TMapViews.Models;

namespace TalsaTix.Fleet.Core
{
    public class PositionViewModel : MvxViewModel, IMapAnnotationViewModel, IBindingMapAnnotation
    {
        private bool _isSelected;
        private string _locationName;
        private string _reverseGeo;
        private I2DLocation _location;
        private DateTime _timeStamp;
        private ModelZonedDateTime _fullTimeStamp;
        private MapTripOption _mapTripOption;
        private bool _isFollowed;
        private bool _isMbsPosition;

        public PositionViewModel()
        {
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The result of SetProperty is ignored, so the redraw request fires on every
                // assignment, even when the value is unchanged.
                SetProperty(ref _isSelected, value);
                RedrawAnnotationIcon.Raise();
            }
        }

        public string LocationName
        {
            get => _locationName;
            set => SetProperty(ref _locationName, value);
        }

        public string ReverseGeo
        {
            get => _reverseGeo;
            set => SetProperty(ref _reverseGeo, value);
        }

        public I2DLocation Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        /// <summary>
        /// TimeStamp and FullTimeStamp are stored separately, and neither setter updates the other.
        /// </summary>
        public DateTime TimeStamp
        {
            get => _timeStamp;
            set => SetProperty(ref _timeStamp, value);
        }

        public ModelZonedDateTime FullTimeStamp
        {
            get => _fullTimeStamp;
            set => SetProperty(ref _fullTimeStamp, value);
        }

        public MapTripOption MapTripOption
        {
            get => _mapTripOption;
            set => SetProperty(ref _mapTripOption, value);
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

        /// <summary>
        /// Trip, FavouriteIcon and FavouriteIconColour raise no change notification, so later
        /// changes are not seen by views already bound to them.
        /// </summary>
        public TripViewModel Trip { get; set; }
        public string FavouriteIcon { get; set; }
        public string FavouriteIconColour { get; set; }
        /// <summary>
        /// The interaction is created inline so the IsSelected setter can raise it immediately.
        /// Assigning null here would make every later IsSelected assignment throw.
        /// </summary>
        public MvxInteraction RedrawAnnotationIcon { get; set; } = new MvxInteraction();
    }
}
