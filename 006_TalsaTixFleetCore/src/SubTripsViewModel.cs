/*
 * Lists the sub-trips of one trip for a driver or asset favourite, with a back-only app bar.
 * Initialize copies the favourite and trip identity from the MapParameter. FetchSubTrips does the
 * first load under IsLoading. RefreshDataAsync reloads through UpdateSubTrips under
 * IsBusyFetching. Both load paths stamp each sub-trip with the parent's identity and then replace
 * SubTripList.
 */
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using System;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core
{
    public class SubTripsViewModel : BaseViewModel<MapParameter>
    {
        #region Fields

        private readonly ITripManager _tripManager;
        private bool _isBusyFetching;
        private MvxObservableCollection<SubTripViewModel> _subTripList;
        private long _tripId;
        private string _name;
        private string _description;
        private string _associatedName;
        private string _imageUrl;
        private string _movementStatus;

        #endregion Fields

        #region Ctor

        public SubTripsViewModel(ITripManager tripManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _tripManager = tripManager;

            // Initialize overwrites this title, so the constructor value shows only before
            // Initialize runs.
            NavbarTitle = LanguageResolver.Subtrips;
        }

        public override Task Initialize()
        {
            NavbarTitle = LanguageResolver.NumberTrips.ToUpper();

            // Copies the parent trip's identity so it can be stamped onto every fetched sub-trip.
            // AssociatedName takes the parameter's Name, not an associated-name field.
            FavouriteId = NavigationParameter.FavouriteId;
            _tripId = NavigationParameter.TripId;
            Name = NavigationParameter.Name;
            Description = NavigationParameter.Description;
            ImageUrl = NavigationParameter.ImageUrl;
            AssociatedName = NavigationParameter.Name;
            MovementStatus = NavigationParameter.MovementStatus;
            IsDriver = NavigationParameter.IsDriver;
            
            // Requires SelectedTrip to be a TripViewModel. Otherwise the cast yields null and
            // reading AssetId throws.
            AssetId = (NavigationParameter.SelectedTrip as TripViewModel).AssetId;

            return base.Initialize();
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return AppBarButtonViewModelExtensions.CreateBackButtonOnlyList(this);
        }

        #endregion Ctor

        #region Methods

        public async Task FetchSubTrips()
        {
            IsLoading = true;

            try
            {
                // IsDriver selects the display type, so the same trip id is queried as a driver or
                // an asset view.
                var tripsList = await _tripManager.FetchSubTripsForTrip(_tripId, IsDriver ? DisplayType.Driver : DisplayType.Asset);
                if (tripsList != null)
                {
                    foreach (var trip in tripsList)
                    {
                        // Each sub-trip is given the parent favourite's fields so later screens,
                        // such as sharing, can use them without another lookup.
                        trip.FavouriteId = FavouriteId;
                        trip.Name = Name;
                        trip.Description = Description;
                        trip.ImageUrl = ImageUrl;
                        trip.MovementStatus = MovementStatus;
                        trip.IsDriver = IsDriver;
                        trip.AssetId = AssetId;

                        // Fuel checks are awaited one at a time, so a list of n sub-trips makes n
                        // sequential calls before the list is shown.
                        await trip.SetExceedsTargetedFuel();
                    }
                }

                // Assigned even when the manager returns null, which clears the list.
                SubTripList = tripsList;

                IsLoading = false;
            }
            catch (Exception e)
            {
                // The flag is reset before the error is handled, so the loading indicator does not
                // stay on after a failure.
                IsLoading = false;
                ErrorHandler.HandleError("SubTripsViewModel failed to retrieve sub trips!", e, GetType().Name, "FetchSubTrips", true);
            }
        }

        private async Task UpdateSubTrips()
        {
            try
            {
                // Same steps as FetchSubTrips, but it uses IsBusyFetching so a refresh can be
                // shown differently from the first load.
                IsBusyFetching = true;
                
                var tripsList = await _tripManager.FetchSubTripsForTrip(_tripId, IsDriver ? DisplayType.Driver : DisplayType.Asset);
                if (tripsList != null)
                {
                    foreach (var trip in tripsList)
                    {
                        trip.FavouriteId = FavouriteId;
                        trip.Name = Name;
                        trip.Description = Description;
                        trip.ImageUrl = ImageUrl;
                        trip.MovementStatus = MovementStatus;
                        trip.IsDriver = IsDriver;
                        trip.AssetId = AssetId;

                        await trip.SetExceedsTargetedFuel();
                    }
                }

                SubTripList = tripsList;

                IsBusyFetching = false;
            }
            catch (Exception e)
            {
                IsBusyFetching = false;
                ErrorHandler.HandleError("SubTripsViewModel failed to update sub trips!", e, GetType().Name, "UpdateSubTrips", true);
            }
        }

        #endregion Methods

        #region Properties

        public bool IsBusyFetching
        {
            get
            {
                return _isBusyFetching;
            }
            set
            {
                _isBusyFetching = value;
                RaisePropertyChanged(() => IsBusyFetching);
            }
        }

        public bool IsDriver { get; set; }

        public MvxObservableCollection<SubTripViewModel> SubTripList
        {
            get { return _subTripList; }
            set
            {
                // Assigning the same collection instance raises no change notification.
                if (_subTripList == value)
                {
                    return;
                }

                _subTripList = value;
                RaisePropertyChanged(() => SubTripList);
            }
        }

        public long FavouriteId
        {
            get;
            set;
        }

        public long TripId
        {
            // The setter raises no change notification, unlike Name or Description.
            get { return _tripId; }
            set
            {
                _tripId = value;
            }
        }
        
        public long AssetId
        {
            get;
            set;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }
        
        public string AssociatedName
        {
            get { return _associatedName; }
            set
            {
                _associatedName = value;
                RaisePropertyChanged(() => AssociatedName);
            }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        public string MovementStatus
        {
            get { return _movementStatus; }
            set
            {
                _movementStatus = value;
                RaisePropertyChanged(() => MovementStatus);
            }
        }

        #endregion Properties


        protected override Task RefreshDataAsync()
        {
            // A refresh always refetches the whole sub-trip list for _tripId.
            return UpdateSubTrips();
        }
    }
}
