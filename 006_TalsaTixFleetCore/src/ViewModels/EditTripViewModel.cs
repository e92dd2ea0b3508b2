/*
 * Edits one trip handed over in a MapParameter. Prepare takes the selected trip and clears the
 * dirty flag, ViewAppearing asks navigation to show the map, and ViewAppeared loads the trip's
 * positions and marks the first and last ones as start and end flags. The classification is picked
 * on a separate screen, and the choice comes back through a messenger subscription made in the
 * constructor and dropped when the view finishes. SaveCommand can execute only while IsDirty is
 * true. Saving maps the trip to an entity, then on success publishes a refresh message and closes,
 * and on failure shows an error toast.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.Messages;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Utilities.Platform.Application;
using MvvmCross.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels
{
    public class EditTripViewModel : BaseViewModel<MapParameter>, IDirtyCheckViewModel
    {
        private readonly IUserInteraction _userInteraction;
        private readonly IPositionManager _positionManager;
        private readonly ITripManager _tripManager;
        private readonly IMvxMessenger _messenger;
        private readonly IApplicationConfiguration _appConfigService;
        private readonly MvxSubscriptionToken _tripClassificationSelectedToken;
        private MvxObservableCollection<PositionViewModel> _positionList;
        private PositionViewModel _fromAddress;
        private PositionViewModel _toAddress;
        private MvxAsyncCommand _tripClassificationCommand;
        private IMvxAsyncCommand _saveCommand;
        private MvxCommand _confirmLoseChangesCommand;
        private MapParameter _mapParameter;
        private TripViewModel _trip;

        public EditTripViewModel(IMvxMessenger messenger, IPositionManager positionManager, IUserInteraction userInteraction, ITripManager tripManager, 
            IApplicationConfiguration appConfigService, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _positionManager = positionManager;
            _tripManager = tripManager;
            _userInteraction = userInteraction;
            _messenger = messenger;
            _appConfigService = appConfigService;
            NavbarTitle = LanguageResolver.EditTrip;

            // The subscription exists from construction on, so a classification message can reach
            // this instance before Prepare has set Trip.
            _tripClassificationSelectedToken = messenger.Subscribe<TripClassificationSelectedMessage>(OnTripClassificationSelected);
        }

        /// <summary>
        /// The setter raises a change for IsDirty, not for Trip, so bindings to Trip itself are not
        /// refreshed by assignment.
        /// </summary>
        public TripViewModel Trip { get => _trip; set { _trip = value; RaisePropertyChanged(nameof(IsDirty)); } }
        /// <summary>
        /// Writes through to the current Trip, so Trip must be set before assigning; the getter
        /// returns null while there is no trip.
        /// </summary>
        public string Comments { get => Trip?.Comments; set { Trip.Comments = value; RaisePropertyChanged(nameof(IsDirty)); } }

        /// <summary>
        /// The setter raises no notification; FetchTripPositions raises it once after marking the
        /// start and end flags, so the view sees the list with its flags already in place.
        /// </summary>
        public MvxObservableCollection<PositionViewModel> PositionList
        {
            get => _positionList;
            set
            {
                _positionList = value;
            }
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return AppBarButtonViewModelExtensions.CreateDirtyCheckButtons(this);
        }

        public string TripClassificationLabel { get => LanguageResolver.TripClassification; }
        public string FromAddressLabel { get => LanguageResolver.FromAddress; }
        public string ToAddressLabel { get => LanguageResolver.ToAddress; }

        public PositionViewModel ToAddress
        {
            get => _toAddress;
            set
            {
                _toAddress = value;
                RaisePropertyChanged(() => ToAddress);
            }
        }

        public string CommentsLabel { get => LanguageResolver.Comments; }

        public ICommand TripClassificationCommand
        {
            get
            {
                // Created lazily on first access and reused afterwards.
                _tripClassificationCommand = _tripClassificationCommand ?? new MvxAsyncCommand(SetTripClassification);
                return _tripClassificationCommand;
            }
        }

        public IMvxAsyncCommand SaveCommand
        {
            get
            {
                // CanExecute returns IsDirty, so saving is offered only after a change.
                return _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveTripAsync, () => IsDirty));
            }
        }

        public override void Prepare(MapParameter parameter)
        {
            base.Prepare(parameter);
            // SelectedTrip must be a TripViewModel, otherwise the cast throws. Comments is raised
            // separately because the Trip setter notifies only IsDirty.
            Trip = (TripViewModel)parameter.SelectedTrip;
            RaisePropertyChanged(nameof(Comments));
            // Cleared last so that loading the trip is not counted as an edit.
            IsDirty = false;
            _mapParameter = parameter;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Runs on every appearing with the parameter stored in Prepare, so the map is
            // requested again each time the view returns.
            NavigationService.NavigateForMap(_messenger, _appConfigService, _mapParameter, true);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            if (viewFinishing)
            {
                // Unsubscribing only when finishing keeps the instance receiving classification
                // choices while its view is merely recreated.
                Messenger.Unsubscribe<TripClassificationSelectedMessage>(_tripClassificationSelectedToken);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Not awaited; any failure is caught and reported inside FetchTripPositions, so
            // nothing escapes to this lifecycle call.
            FetchTripPositions().ConfigureAwait(false);
        }

        public async Task FetchTripPositions()
        {
            try
            {
                // The second argument is 1 for a driver trip and 0 otherwise.
                var list = await _positionManager.FetchPositionsForTrip(Trip.TripId, (Trip.IsDriver) ? 1 : 0);
                PositionList = list;
                // Flags are set only for two or more positions, because with a single position the
                // first and last entries would be the same one.
                if (PositionList != null && PositionList.Count > 1)
                {
                    PositionList.First().MapTripOption = MapTripOption.StartFlag;
                    PositionList.Last().MapTripOption = MapTripOption.EndFlag;
                }
                RaisePropertyChanged(() => PositionList);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("EditTripViewModel failed to retrieve positions for trip!", ex, GetType().Name, "FetchTripPositions", true);
            }
        }

        private Task SetTripClassification()
        {
            // Opens the selection screen with the current classification pre-selected, so
            // Trip.Classification must be non-null. The returned task does not carry the choice;
            // it arrives in OnTripClassificationSelected.
            return NavigationService.Navigate<TripClassificationSelectionViewModel, TripClassificationEntity>(new TripClassificationEntity
            {
                Id = Trip.Classification.Id,
                Name = Trip.Classification.Name,
                Selected = true
            });
        }

        private async Task SaveTripAsync()
        {
            IsLoading = true;
            // A null mapping result skips the save and falls through to the failure toast.
            var updates = Trip.Map<TripEntity>();

            var success = false;
            if (updates != null)
                success = await _tripManager.SaveTrip(updates);
            if (success)
            {
                // The refresh message carries the trip id so other screens can reload this trip
                // before this one closes.
                Messenger.Publish(new TripsRefreshMessage(this, updates.TripId));
                _userInteraction.ToastAlert(LanguageResolver.SaveTripSuccess, 4000);
                await NavigationService.Close(this).ConfigureAwait(false);
            }
            else
            {
                _userInteraction.ToastErrorAlert(LanguageResolver.SaveTripFailed, 4000);
            }

            IsLoading = false;
        }

        private void OnTripClassificationSelected(TripClassificationSelectedMessage msg)
        {
            // Replacing the classification counts as an edit, which is why IsDirty is raised
            // rather than a classification property.
            Trip.Classification = msg.TripClassification;
            RaisePropertyChanged(nameof(IsDirty));
        }

        public BaseDirtyCheckModel FetchCheckModel()
        {
            return this.CreateCheckModel();
        }
    }
}
