/*
 * Runs one map screen by handing its content to a context view model chosen from
 * MapObject.MapContentType: FavouritesMapViewModel for asset and favourites maps,
 * EventMapViewModel for event maps, TripMapViewModel for trip maps. The first assignment to
 * MapObject, normally from Prepare, loads the saved map settings and starts StartupAsync on a
 * background task; later refresh messages either restart, reset or refresh that context. The two
 * messenger subscriptions are held on the shared position manager, added in ViewAppearing and
 * disposed in ViewDisappearing. Selection, following, the active trail and the auto-recenter flag
 * together decide when the view is told, through its interactions, to center, open or close the
 * popup, or rebuild its bindings.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TMapViews.Models;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using MvvmCross.Commands;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
	public class MapViewModel : BaseViewModel<MapParameter>
	{
		private readonly IPositionManager _positionManager;
		private readonly IUserSettings _userSettings;
		private readonly IMvxMessenger _messenger;
		private readonly IApplicationConfiguration _appConfigService;
		private readonly ISubscriptionManager _subscriptionManager;

		private MvxSubscriptionToken _mapRefreshToken;
		/// <summary>
		/// Local copies of the tokens on _positionManager; they are set only when this instance
		/// made the subscription.
		/// </summary>
		private MvxSubscriptionToken _mapStopActiveTrailToken;

		public bool IsFetching;
		public bool MapReady;


		public Type PreviousContextViewModel;
		/// <summary>
		/// Set in OnMapReady just before CenterInteraction is raised, when the context already has
		/// annotations.
		/// </summary>
		public bool MapReadyCentering;


		#region Properties

		public IMapAnnotationViewModel SelectedItem { get; set; }

		public override string NavbarTitle
			=> LanguageResolver.Map;

		public MvxInteraction ToolsInteraction { get; set; } = new MvxInteraction();
		/// <summary>
		/// While true, RefreshMapAsync disables clustering and recenters after a successful
		/// refresh. StopAutoRecenter clears it; the refresh command, camera auto-move completion,
		/// SetActiveTrail and refresh messages with ResetLastMapScroll set it again.
		/// </summary>
		private bool _shouldAutoRecenterOnUpdate { get; set; } = true;
		public MvxInteraction CenterInteraction { get; set; } = new MvxInteraction();
		public MvxInteraction ResetBindingsInteraction { get; set; } = new MvxInteraction();
		public MvxInteraction ShareInteraction { get; set; } = new MvxInteraction();
		public MvxInteraction OpenDialogInteraction { get; set; } = new MvxInteraction();
		public MvxInteraction CloseDialogInteraction { get; set; } = new MvxInteraction();

		#endregion

		#region Constructors

		public MapViewModel(IMvxMessenger messenger, IPositionManager positionManager, IUserSettings userSettings, IApplicationConfiguration appConfigService, ISubscriptionManager subscriptionManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
		{
			_positionManager = positionManager;
			_userSettings = userSettings;
			_messenger = messenger;
			_appConfigService = appConfigService;
			_subscriptionManager = subscriptionManager;
			IsFetching = false;
			NavbarTitle = LanguageResolver.Map;
		}

		/// <summary>
		/// The tokens live on the position manager, so a subscription is added only when none
		/// exists there; if another instance already subscribed, this call changes nothing and the
		/// local token fields stay null.
		/// </summary>
		public void SubscribeTokens()
		{
			if (_positionManager.MapRefreshToken == null)
			{
				_positionManager.MapRefreshToken = _messenger.Subscribe<MapRefreshMessage>(OnRefreshMapFromExternalViewModel);
				_mapRefreshToken = _positionManager.MapRefreshToken;
			}

			if (_positionManager.MapClearActiveTrailToken == null)
			{
				_positionManager.MapClearActiveTrailToken = _messenger.Subscribe<MapStopActiveTrailMessage>(OnMapActiveTrailStopRequested);
				_mapStopActiveTrailToken = _positionManager.MapClearActiveTrailToken;
			}
		}

		/// <summary>
		/// Clears the manager's tokens whoever created them, so the next SubscribeTokens call from
		/// any instance subscribes again. The local fields normally refer to the same tokens, and
		/// both references are nulled.
		/// </summary>
		public void ResetTokens()
		{
			if (_positionManager.MapRefreshToken != null)
			{
				_positionManager.MapRefreshToken.Dispose();
				_positionManager.MapRefreshToken = null;
			}

			if (_mapRefreshToken != null)
			{
				_mapRefreshToken.Dispose();
				_mapRefreshToken = null;
			}

			if (_positionManager.MapClearActiveTrailToken != null)
			{
				_positionManager.MapClearActiveTrailToken.Dispose();
				_positionManager.MapClearActiveTrailToken = null;
			}

			if (_mapStopActiveTrailToken != null)
			{
				_mapStopActiveTrailToken.Dispose();
				_mapStopActiveTrailToken = null;
			}
		}

		/// <summary>
		/// The same four content types that ContextViewType maps to FavouritesMapViewModel; only
		/// these get the refresh and tools buttons.
		/// </summary>
		protected virtual bool ShouldShowOptions
		{
			get
			{
				var t = MapObject.MapContentType;
				if (t == MapContentType.AssetOverview || t == MapContentType.AssetMap || t == MapContentType.AssetMovementMap || t == MapContentType.FavouritesWithDriversMap)
				{
					return true;
				}
				return false;
			}
		}
		#endregion Constructors

		#region Navigation

		/// <summary>
		/// Deselecting first also raises CloseDialogInteraction, so the popup closes before the
		/// screen does.
		/// </summary>
		protected override Task NavigateForCloseAsync()
		{
			UnselectAnnotation();
			UserInteraction.Vibrate();
			return NavigationService.Close(this);
		}

		#endregion

		#region App Bar buttons
		/// <summary>
		/// Buttons are built in two steps: refresh and tools for favourites-type maps, then profile
		/// buttons on non-tablets. For example, TripMap on a phone gives back and profile; AssetMap
		/// on a tablet gives refresh and tools only; AssetOverview on a phone gives refresh, tools
		/// and a profile button with no back button.
		/// </summary>
		protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
		{
			var firstListButton = new MvxObservableCollection<AppBarButtonViewModel>();
			if (ShouldShowOptions)
			{
				var buttons = new MvxObservableCollection<AppBarButtonViewModel>();
				buttons.Add(AppBarButtonViewModel.Create(1, AppBarButtonType.RefreshButton, AppBarButtonPosition.Right, LanguageResolver.Refresh, RefreshMapCommand));
				// The tools button gets no command and is given ToolsInteraction instead, so the
				// view handles it.
				buttons.Add(AppBarButtonViewModel.Create(2, AppBarButtonType.TaskListButton, AppBarButtonPosition.Right, LanguageResolver.Tools, null, ToolsInteraction));
				firstListButton = buttons;
			}
			if (_appConfigService.GetDeviceType() != DeviceType.Tablet)
			{
				// Reads NavigationParameter here, while ShouldShowOptions reads MapObject.
				if (NavigationParameter.MapContentType == MapContentType.AssetOverview)
				{
					firstListButton.Add(AppBarButtonViewModelExtensions.CreateProfile(this, false));
				}
				else
				{
					firstListButton.Add(AppBarButtonViewModelExtensions.CreateBackButton(this));
					firstListButton.Add(AppBarButtonViewModelExtensions.CreateProfile(this, true));
				}
			}
			return firstListButton;
		}
		#endregion

		#region IVmLifecycle

		/// <summary>
		/// MapObject is still null at this point, so this assignment runs InitOld and starts
		/// StartupAsync through the MapObject setter.
		/// </summary>
		public override void Prepare(MapParameter parameter)
		{
			base.Prepare(parameter);
			MapObject = NavigationParameter;
		}

		public override void ViewAppearing()
		{
			base.ViewAppearing();
			// Subscribes again because ViewDisappearing disposed the tokens.
			SubscribeTokens();
			
			if (ContextViewModel is FavouritesMapViewModel vm)
			{
				vm.StartTimer();
			}
		}

		public override void ViewDisappearing()
		{
			// Unsubscribing first stops refresh messages reaching this screen while it is hidden.
			ResetTokens();
			UnselectAnnotation();

			if (ContextViewModel is FavouritesMapViewModel vm)
			{
				vm.StopTimer();
			}
			else if (ContextViewModel is EventMapViewModel vm2)
			{
				vm2.ResetNavigateToMapFromNotification();
			}
			base.ViewDisappearing();
			IsShowingNetworkActivity = false;
		}

		/// <summary>
		/// Loads the saved visibility flags and map view type through the property setters;
		/// MapShowAssets and MapShowDrivers write the same values back to settings only when they
		/// differ from the current fields.
		/// </summary>
		public void InitOld()
		{
			if (NavigationParameter != null)
			{
				MapShowAssets = _userSettings.MapShowAssets;
				MapShowDrivers = _userSettings.MapShowDrivers;
				MapViewType = _userSettings.MapViewType;

				// ShareInfo starts from MapObject.MakeCopy() and is what SelectedTrip and
				// DoShareInfoAsync update.
				ShareInfo = MapObject.MakeCopy();
			}
		}

		/// <summary>
		/// Deselects, creates the context view model that fits the content type, checks
		/// subscriptions, then starts the context with this instance as its host. For a type none
		/// of the branches list, ContextViewModel keeps its previous value. Any exception is caught
		/// and ignored, so callers running this through Task.Run see no failure.
		/// </summary>
		public async Task StartupAsync()
		{
			try
			{
				UnselectAnnotation();

				if (MapObject.MapContentType == MapContentType.AssetOverview || MapObject.MapContentType == MapContentType.AssetMap || MapObject.MapContentType == MapContentType.AssetMovementMap || MapObject.MapContentType == MapContentType.FavouritesWithDriversMap)
				{
					// Setting ContextViewModel rebuilds the app bar on tablets and raises all
					// property changes on the new context.
					ContextViewModel = Mvx.IoCConstruct<FavouritesMapViewModel>();
				}
				else if (MapObject.MapContentType == MapContentType.TripAssignmentMap || MapObject.MapContentType == MapContentType.EventMap)
				{
					ContextViewModel = Mvx.IoCConstruct<EventMapViewModel>();
				}
				else if (MapObject.MapContentType == MapContentType.TripMap || MapObject.MapContentType == MapContentType.TripEventMap || MapObject.MapContentType == MapContentType.SubTripMap || MapObject.MapContentType == MapContentType.MapOnlyWithoutPopups)
				{
					ContextViewModel = Mvx.IoCConstruct<TripMapViewModel>();
				}

				await CheckSubscriptionsAsync();
				await ContextViewModel.Startup(this);
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// The annotation is deselected for every message, but the rest runs only when Sender is a
		/// MapParameter. Reset wins over Initialise; otherwise a restart happens when the current
		/// context type no longer fits the content type. For example, a FavouritesMapViewModel
		/// context receiving an EventMap parameter restarts and builds an EventMapViewModel. Both
		/// restart and refresh run in the background and are not awaited.
		/// </summary>
		public virtual void OnRefreshMapFromExternalViewModel(MapRefreshMessage obj)
		{
			UnselectAnnotation();
			if (obj.ResetLastMapScroll)
			{
				_shouldAutoRecenterOnUpdate = true;
			}

			if (obj.Sender is MapParameter param)
			{
				MapObject = param;
				// MapObject is already set, so this assignment does not start the context again;
				// the restart decision below handles that.
				ShareInfo = MapObject.MakeCopy();

				if (obj.Reset)
				{
					ResetMap();
				}
				else if (obj.Initialise || ContextViewModel != null && ContextViewModel?.GetType() != ContextViewType(MapObject.MapContentType))
				{
					Task.Run(async () => await StartupAsync());
				}
				else
				{
					Task.Run(() => RefreshMapAsync());
				}
			}
		}

		void OnMapActiveTrailStopRequested(MapStopActiveTrailMessage obj)
		{
			// Clears the trail without fetching; the favourites source is rebuilt with a forced
			// trail reset instead.
			SetActiveTrail(null, false);
		}
		#endregion IVmLifecycle

		#region Private Methods
		/// <summary>
		/// Must match the branches in StartupAsync; a type missing here returns null, which never
		/// equals a context's type and so makes every refresh message restart the context.
		/// </summary>
		private Type ContextViewType(MapContentType mapType)
		{
			switch (mapType)
			{
				case MapContentType.AssetOverview:
				case MapContentType.AssetMap:
				case MapContentType.AssetMovementMap:
				case MapContentType.FavouritesWithDriversMap:
					return typeof(FavouritesMapViewModel);
				case MapContentType.TripAssignmentMap:
				case MapContentType.EventMap:
					return typeof(EventMapViewModel);
				case MapContentType.TripMap:
				case MapContentType.TripEventMap:
				case MapContentType.SubTripMap:
				case MapContentType.MapOnlyWithoutPopups:
					return typeof(TripMapViewModel);
				default:
					return null;
			}
		}
		#endregion Private Methods

		#region Public Methods

		/// <summary>
		/// Delegates to the context; ContextViewModel must already be set.
		/// </summary>
		public void ResetMap()
		{
			ContextViewModel.ResetMap();
		}

		public async Task RefreshMapAsync()
		{
			await CheckSubscriptionsAsync();
			// Clustering is allowed only when the map is neither auto-recentering nor following a
			// favourite. For example, after the user pans (recentering off) with nothing followed,
			// clustering is allowed and no centering follows.
			AllowClustering = !_shouldAutoRecenterOnUpdate && Followed == null;

			// Centering waits until the context reports that the refresh succeeded.
			if (await ContextViewModel.DoRefreshMap())
			{
				if (_shouldAutoRecenterOnUpdate || Followed != null)
				{
					CenterInteraction.Raise();
				}
			}
		}

		IMapContextViewModel _contextViewModel;
		/// <summary>
		/// The setter calls RaiseAllPropertiesChanged on the new value, so assigning null throws.
		/// </summary>
		public IMapContextViewModel ContextViewModel
		{
			get
			{
				return _contextViewModel;
			}
			set
			{
				_contextViewModel = value;
				if (_appConfigService.GetDeviceType() == DeviceType.Tablet)
				{
					AppBarButtons = CreateAppBarButtons();
				}
				_contextViewModel.RaiseAllPropertiesChanged();
			}
		}

		List<AssetsLabelsOptions> _assetsSelectedOptions;
		/// <summary>
		/// Loaded lazily from settings on first read. The setter saves the list and, on favourites
		/// maps, rebuilds the source with a full favourites reset so the labels are redrawn.
		/// </summary>
		public List<AssetsLabelsOptions> AssetsSelectedOptions
		{
			get
			{
				if (_assetsSelectedOptions == null)
				{
					_assetsSelectedOptions = _userSettings.SelectedMapLabels;
				}
				return _assetsSelectedOptions;
			}
			set
			{
				_assetsSelectedOptions = value;
				_userSettings.SelectedMapLabels = _assetsSelectedOptions;
				RaisePropertyChanged(() => AssetsSelectedOptions);

				if (ContextViewModel is FavouritesMapViewModel vm)
				{
					vm.RefreshMapSource(forceTrailReset: false, fullFavReset: true);
				}
					
			}
		}

		bool _isUserLocating;
		public virtual bool IsUserLocating
		{
			get { return _isUserLocating; }
			set { SetProperty(ref _isUserLocating, value); }
		}

		int _mapViewType;
		/// <summary>
		/// Unlike MapShowAssets and MapShowDrivers, this setter does not write to settings.
		/// </summary>
		public int MapViewType
		{
			get
			{
				return _mapViewType;
			}
			set
			{
				if (_mapViewType == value) return;
				_mapViewType = value;
				RaisePropertyChanged(() => MapViewType);
			}
		}

		bool _mapShowAssets;
		public bool MapShowAssets
		{
			get
			{
				return _mapShowAssets;
			}
			set
			{
				if (_mapShowAssets == value) return;
				_mapShowAssets = value;
				_userSettings.MapShowAssets = _mapShowAssets;
				RaisePropertyChanged(() => MapShowAssets);
			}
		}

		bool _mapShowDrivers;
		public bool MapShowDrivers
		{
			get
			{
				return _mapShowDrivers;
			}
			set
			{
				if (_mapShowDrivers == value) return;
				_mapShowDrivers = value;
				_userSettings.MapShowDrivers = _mapShowDrivers;
				RaisePropertyChanged(() => MapShowDrivers);
			}
		}

		/// <summary>
		/// Also notifies DisplaySubscriptionBanner, which is derived from this state.
		/// </summary>
		public override CoreEnums.SubscriptionState SubscriptionState
		{
			get
			{
				return base.SubscriptionState;
			}
			set
			{
				base.SubscriptionState = value;
				RaisePropertyChanged(() => DisplaySubscriptionBanner);
			}
		}

		/// <summary>
		/// Shown on non-tablets whenever the subscription is in any state other than Active.
		/// </summary>
		public bool DisplaySubscriptionBanner
		{
			get
			{
				return SubscriptionState != CoreEnums.SubscriptionState.Active && _appConfigService.GetDeviceType() != DeviceType.Tablet;
			}
		}

		/// <summary>
		/// SharedContext.IsLight switches this and the other labels from asset and driver wording
		/// to vehicle and user wording.
		/// </summary>
		public string MaxMapWarning
		{
			get
			{
				if (!SharedContext.IsLight)
					return LanguageResolver.MaxAssetDriverMapWarning;
				return LanguageResolver.MaxVehicleUserMapWarning;
			}
		}

		public string AssetDescriptionLabel
		{
			get
			{
				if (!SharedContext.IsLight)
					return LanguageResolver.AssetDescription;
				return LanguageResolver.VehicleDescription;
			}
		}
		public string RegistrationNumberLabel
		{
			get
			{
				return LanguageResolver.RegistrationNumber;
			}
		}
		public string FleetNumberLabel
		{
			get
			{
				return LanguageResolver.FleetNumber;
			}
		}
		/// <summary>
		/// The resource text carries colons; every colon is stripped for this label, and likewise
		/// for the driver id and employee number labels.
		/// </summary>
		public string AssetIdLabel
		{
			get
			{
				return LanguageResolver.AssetId.Replace(":", "");
			}
		}

		public string DriverNameLabel
		{
			get
			{
				if (!SharedContext.IsLight)
					return LanguageResolver.DriverName;
				return LanguageResolver.UserName;
			}
		}

		public string DriverIdLabel
		{
			get
			{
				return LanguageResolver.FmDriverIdText.Replace(":", "");
			}
		}

		public string EmployeeNumberLabel
		{
			get
			{
				return LanguageResolver.EmpNoText.Replace(":", "");
			}
		}

		public string SpeedLabel
		{
			get
			{
				return LanguageResolver.Speed;
			}
		}

		public string IgnitionStatusLabel
		{
			get
			{
				return LanguageResolver.IgnitionStatus;
			}
		}

		public string AssetLabels
		{
			get
			{
				if (!SharedContext.IsLight)
					return LanguageResolver.AssetLabels;
				return LanguageResolver.VehicleLabels;
			}
		}

		bool _isShowingNetworkActivity;
		/// <summary>
		/// Reset to false in ViewDisappearing.
		/// </summary>
		public bool IsShowingNetworkActivity
		{
			get { return _isShowingNetworkActivity; }
			set { SetProperty(ref _isShowingNetworkActivity, value); }
		}

		bool _showUserLocation;
		public bool ShowUserLocation
		{
			get { return _showUserLocation; }
			set { SetProperty(ref _showUserLocation, value); }
		}

		/// <summary>
		/// Stored only in user settings. The setter always notifies and rebuilds the favourites
		/// source, even when the value does not change.
		/// </summary>
		public bool ClusteringEnabled
		{
			get
			{
				return _userSettings.Clustering;
			}
			set
			{
				_userSettings.Clustering = value;
				RaisePropertyChanged(() => ClusteringEnabled);
				if (ContextViewModel is FavouritesMapViewModel vm)
				{
					vm.RefreshMapSource(false, false);
				}
			}
		}

		MapParameter _mapObject;
		/// <summary>
		/// Only an assignment made while the field is still null initialises the screen: it loads
		/// settings and starts StartupAsync on the thread pool, so the setter returns before the
		/// context exists. Later assignments only notify.
		/// </summary>
		public MapParameter MapObject
		{
			get
			{
				return _mapObject;
			}
			set
			{
				bool wasNull = _mapObject == null;
				SetProperty(ref _mapObject, value);
				if (wasNull)
				{
					InitOld();

					Task.Run(async () => await StartupAsync());
				}
			}
		}

		MapParameter _shareInfo;
		public MapParameter ShareInfo
		{
			get
			{
				return _shareInfo;
			}
			set
			{
				SetProperty(ref _shareInfo, value);
			}
		}

		bool _isSharing;
		public bool IsSharing
		{
			get
			{
				return _isSharing;
			}
			set
			{
				SetProperty(ref _isSharing, value);
			}
		}

		public bool IsDriver { get; set; }

		long _favouriteId;
		public long FavouriteId
		{
			get
			{
				return _favouriteId;
			}
			set
			{
				_favouriteId = value;
				RaisePropertyChanged(() => FavouriteId);
			}
		}

		FavouriteViewModel _followed;
		/// <summary>
		/// A non-null value raises centering at once; null does not. While non-null it also
		/// disables clustering and forces centering in RefreshMapAsync.
		/// </summary>
		public FavouriteViewModel Followed
		{
			get
			{
				return _followed;
			}
			set
			{
				_followed = value;
				RaisePropertyChanged(() => Followed);
				if (value != null)
					CenterInteraction.Raise();
			}
		}

		FavouriteViewModel _activeTrail;
		public FavouriteViewModel ActiveTrail
		{
			get
			{
				return _activeTrail;
			}
			set
			{
				SetProperty(ref _activeTrail, value);
			}
		}

		public MapViewModel Instance => this;

		/// <summary>
		/// Acts only on favourites maps. Clears IsTrailActive on every favourite and clustered
		/// annotation whose id differs from the new trail's; with a null new trail every flag is
		/// cleared. For example, with a new trail id of 7, favourite 7 keeps its flag and all
		/// others are cleared. Recentering is then turned back on.
		/// </summary>
		public void SetActiveTrail(FavouriteViewModel newActiveTrail = null, bool fetchData = true)
		{
			if (ContextViewModel is FavouritesMapViewModel vm)
			{
				foreach (var item in ContextViewModel.MapSource.Where(x => x is FavouriteViewModel || x is ClusterViewModel))
				{
					var fav = item as FavouriteViewModel;

					if (fav != null) if (fav.FavouriteId != newActiveTrail?.FavouriteId) fav.IsTrailActive = false;

					var cluster = item as ClusterViewModel;
					if (cluster != null)
					{
						foreach (var annotation in cluster.ClusteredAnnotations.Where(x => x.FavouriteId != newActiveTrail?.FavouriteId))
						{
							annotation.IsTrailActive = false;
						}
					}
				}

				// The old trail's positions are dropped before the refresh or rebuild below, so
				// that drawing starts without them.
				vm.FullTrail = new List<ModelTrackPosition>();
				vm.LastTrail = null;

				if (ActiveTrail != null)
				{
					ActiveTrail.IsTrailActive = false;
				}

				if (newActiveTrail != null)
				{
					ActiveTrail = newActiveTrail;
				}
				else
				{
					ActiveTrail = null;
				}

				_shouldAutoRecenterOnUpdate = true;
				if (fetchData)
				{
					// Not awaited; the refresh continues after this method returns.
					RefreshMapAsync();
				}
				else
				{
					vm.RefreshMapSource(forceTrailReset: true, false);
				}
			}
		}

		ITripBaseModel _selectedTrip;
		/// <summary>
		/// Copies the trip onto ShareInfo for sharing, so ShareInfo must be set first (InitOld does
		/// this). MapOnlyWithoutPopups requires a TripViewModel and SubTripMap requires a
		/// SubTripViewModel, or the cast throws; for other content types the trip is only stored.
		/// </summary>
		public ITripBaseModel SelectedTrip
		{
			get
			{
				return _selectedTrip;
			}
			set
			{
				_selectedTrip = value;
				if (ShareInfo.MapContentType == MapContentType.MapOnlyWithoutPopups)
				{
					var tripVM = (TripViewModel)_selectedTrip;
					ShareInfo.TripId = _selectedTrip.TripId;
					ShareInfo.SelectedTrip = tripVM;
				}
				else if (ShareInfo.MapContentType == MapContentType.SubTripMap)
				{
					var subtripVM = (SubTripViewModel)_selectedTrip;
					ShareInfo.TripId = subtripVM.TripId;
					ShareInfo.SubTripId = subtripVM.SubTripId;
					ShareInfo.SelectedTrip = subtripVM;
				}

				RaisePropertyChanged(() => SelectedTrip);
			}
		}

		/// <summary>
		/// Read from settings on every access, with no change notification.
		/// </summary>
		public bool MaxAssetsSelected
		{
			get
			{
				return _userSettings.MaxAssetsSelected;
			}
		}

		public bool MaxDriversSelected
		{
			get
			{
				return _userSettings.MaxDriversSelected;
			}
		}

		public bool IsFollowing
		{
			get;
			set;
		}

		IMvxCommand<IMapAnnotationViewModel> _itemSelectedCommand;
		public IMvxCommand<IMapAnnotationViewModel> ItemSelectedCommand
		{
			get
			{
				_itemSelectedCommand = _itemSelectedCommand ?? new MvxCommand<IMapAnnotationViewModel>(ItemSelected);
				return _itemSelectedCommand;
			}
		}

		/// <summary>
		/// Taps are ignored on TripEventMap. Tapping the cluster that is already selected moves the
		/// selection to the next member when one exists: with three members and index 1 selected,
		/// index 2 becomes selected; with index 2 selected, nothing changes. The tapped item is
		/// then selected and linked back to this view model, and the popup opens.
		/// </summary>
		private void ItemSelected(IMapAnnotationViewModel obj)
		{

			if (MapObject.MapContentType == MapContentType.TripEventMap)
			{
				return;
			}
			var currentSelectedAnnotation = ContextViewModel.MapSource.FirstOrDefault(x => x.IsSelected);
			if (currentSelectedAnnotation != null && currentSelectedAnnotation is ClusterViewModel currentSelectedCluster && obj == currentSelectedAnnotation)
			{
				var currentTappedClusterAnnotation = currentSelectedCluster.ClusteredAnnotations.FirstOrDefault(x => x.IsSelected);
				if (currentTappedClusterAnnotation != null)
				{
					//Increment index of annotations
					var oldSelectedIndex = currentSelectedCluster.ClusteredAnnotations.IndexOf(currentTappedClusterAnnotation);

					if (currentSelectedCluster.ClusteredAnnotations.Count > oldSelectedIndex + 1)
					{
						currentTappedClusterAnnotation.IsSelected = false;
						currentSelectedCluster.ClusteredAnnotations[oldSelectedIndex + 1].IsSelected = true;
						currentSelectedCluster.OrderCluster();
					}
				}
			}

			// Clears the previous selection and raises CloseDialogInteraction before the new item
			// is selected.
			UnselectAnnotation();

			obj.IsSelected = true;

			if (obj is FavouriteViewModel fav)
			{
				fav.ParentMapViewModel = this;
				if (Followed != null && fav.FavouriteId == Followed.FavouriteId)
				{
					fav.IsFollowed = true;
				}
				if (ActiveTrail != null && fav.FavouriteId == ActiveTrail.FavouriteId)
				{
					fav.IsTrailActive = true;
				}
			}
			else if (obj is ClusterViewModel cluster)
			{
				// Requires at least one clustered annotation; the popup is built around the first
				// one in the current order.
				cluster.ClusteredAnnotations.FirstOrDefault().IsSelected = true;
				var first = cluster.ClusteredAnnotations.FirstOrDefault();
				first.ParentMapViewModel = this;

				if (Followed != null && first.FavouriteId == Followed.FavouriteId)
				{
					first.IsFollowed = true;
				}

				if (ActiveTrail != null && first.FavouriteId == ActiveTrail.FavouriteId)
				{
					first.IsTrailActive = true;
				}
			}
			else if (obj is TrailPositionViewModel vm)
			{
				vm.ParentMapViewModel = this;
			}
			else if (obj is PositionViewModel posVM)
			{
				// Positions on asset-type maps return here without opening the popup. On TripMap
				// the tapped position's trip becomes the context's selected trip; other types keep
				// the current one. The context must be a TripMapViewModel with a selected trip.
				switch (MapObject.MapContentType)
				{
					case MapContentType.AssetOverview:
					case MapContentType.AssetMap:
					case MapContentType.AssetMovementMap:
					case MapContentType.FavouritesWithDriversMap:
						return;
					case MapContentType.TripMap:
						(ContextViewModel as TripMapViewModel).SelectedTrip = posVM.Trip;
						break;
					default:
						break;
				}
				(ContextViewModel as TripMapViewModel).SelectedTrip.ParentMapViewModel = this;
			}
			else if (obj is TripEventViewModel trip)
			{
				trip.ParentMapViewModel = this;
			}

			OpenDialogInteraction.Raise();
		}

		/// <summary>
		/// Safe to call before a context or source exists. Only the first selected annotation is
		/// cleared, and the close interaction is raised even when nothing was selected.
		/// </summary>
		public void UnselectAnnotation()
		{
			var selectedAnnotation = ContextViewModel?.MapSource?.FirstOrDefault(x => x?.IsSelected == true);
			if (selectedAnnotation != null)
			{
				selectedAnnotation.IsSelected = false;
			}
			CloseDialogInteraction.Raise();
		}

		IMvxCommand _mapReadyCommand;
		public IMvxCommand MapReadyCommand
		{
			get
			{
				_mapReadyCommand = _mapReadyCommand ?? new MvxCommand(OnMapReady);
				return _mapReadyCommand;
			}
		}

		/// <summary>
		/// Bindings are reset on every ready event, but centering happens only when the context
		/// already has annotations.
		/// </summary>
		private void OnMapReady()
		{
			MapReady = true;
			ResetBindingsInteraction.Raise();
			if (ContextViewModel?.MapSource?.Count > 0)
			{
				MapReadyCentering = true;
				CenterInteraction.Raise();
			}
		}

		IMvxCommand<Binding2DLocation> _mapClickedCommand;
		public IMvxCommand<Binding2DLocation> MapClickedCommand
		{
			get
			{
				_mapClickedCommand = _mapClickedCommand ?? new MvxCommand<Binding2DLocation>(OnMapClicked);
				return _mapClickedCommand;
			}
		}

		/// <summary>
		/// Any tap on empty map area closes the popup.
		/// </summary>
		private void OnMapClicked(Binding2DLocation locationClicked)
		{
			UnselectAnnotation();
		}

		IMvxAsyncCommand _refreshMapCommand;
		public IMvxAsyncCommand RefreshMapCommand
		{
			get
			{
				_refreshMapCommand = _refreshMapCommand ?? new MvxAsyncCommand(DoRefreshMapCommandAsync);
				return _refreshMapCommand;
			}
		}

		/// <summary>
		/// A manual refresh always turns recentering back on before refreshing.
		/// </summary>
		protected virtual async Task DoRefreshMapCommandAsync()
		{
			_shouldAutoRecenterOnUpdate = true;
			await RefreshMapAsync();
		}

		IMvxCommand _reassessClustersCommand;
		public IMvxCommand ReassessClustersAndTrailCommand
		{
			get
			{
				_reassessClustersCommand = _reassessClustersCommand ?? new MvxCommand(ReassessClustersAndTrail);
				return _reassessClustersCommand;
			}
		}

		/// <summary>
		/// Clustering is allowed regardless of the recenter flag; the source is rebuilt with a
		/// forced trail reset only on favourites maps when clustering is enabled or a trail is
		/// active.
		/// </summary>
		private void ReassessClustersAndTrail()
		{
			AllowClustering = true;
			if (ContextViewModel is FavouritesMapViewModel vm)
			{
				if (ClusteringEnabled || ActiveTrail != null)
					vm.RefreshMapSource(true);
			}
		}

		IMvxCommand _mapCameraAutoMoveCompletedCommand;
		public IMvxCommand MapCameraAutoMoveCompletedCommand
		{
			get
			{
				_mapCameraAutoMoveCompletedCommand = _mapCameraAutoMoveCompletedCommand ?? new MvxCommand(OnMapCameraAutoMoveCompleted);
				return _mapCameraAutoMoveCompletedCommand;
			}
		}

		/// <summary>
		/// Recentering is switched back on first, then clusters and the trail are reassessed.
		/// </summary>
		private void OnMapCameraAutoMoveCompleted()
		{
			_shouldAutoRecenterOnUpdate = true;
			ReassessClustersAndTrail();
		}

		IMvxCommand _stopAutoRecenterCommand;
		public IMvxCommand StopAutoRecenterCommand
		{
			get
			{
				_stopAutoRecenterCommand = _stopAutoRecenterCommand ?? new MvxCommand(StopAutoRecenter);
				return _stopAutoRecenterCommand;
			}
		}

		/// <summary>
		/// Recentering stays off until a refresh command, a camera auto-move completion,
		/// SetActiveTrail or a refresh message with ResetLastMapScroll turns it on again.
		/// </summary>
		private void StopAutoRecenter()
		{
			_shouldAutoRecenterOnUpdate = false;
		}

		ShareInfoViewModel _shareInfoViewModel;
		/// <summary>
		/// Constructed through the container on first access unless a value was assigned.
		/// </summary>
		public ShareInfoViewModel ShareInfoViewModel
		{
			get
			{
				return _shareInfoViewModel ?? (_shareInfoViewModel = Mvx.IoCConstruct<ShareInfoViewModel>());
			}
			set
			{
				_shareInfoViewModel = value;
			}
		}

		/// <summary>
		/// If ShareInfo has no AssociatedName, it uses the selected trip's name, or Description
		/// when no trip is selected. EmailContentReady is set only after the email content has been
		/// generated.
		/// </summary>
		public async Task DoShareInfoAsync(string pathToFile)
		{
			ShareInfo.Attachment = pathToFile;
			if (ShareInfo.AssociatedName == null)
			{
				ShareInfo.AssociatedName = SelectedTrip?.AssociatedName ?? ShareInfo.Description;
			}

			await ShareInfoViewModel.GenerateEmailContent(ShareInfo);
			EmailContentReady = true;
		}


		bool _emailContentReady;
		public bool EmailContentReady
		{
			get
			{
				return _emailContentReady;
			}
			set
			{
				_emailContentReady = value;
				RaisePropertyChanged(() => EmailContentReady);
			}
		}

		#endregion Public Methods

		#region Helpers
		/// <summary>
		/// For a driver trip FavouriteId takes DriverId, otherwise AssetId; for example, IsDriver
		/// true with DriverId 42 gives FavouriteId 42.
		/// </summary>
		public MapParameter CreateMapObject(TripViewModel tripVM)
		{
			return new MapParameter() { FavouriteId = tripVM.IsDriver ? tripVM.DriverId : tripVM.AssetId, TripId = tripVM.TripId, SelectedTrip = tripVM, HasEvents = tripVM.HasEvents, IsDriver = tripVM.IsDriver, MapContentType = MapContentType.TripMap, MapTripOption = MapTripOption.TripsInMonth };
		}

		#endregion

		#region IMapContextViewModel

		/// <summary>
		/// Delegates the view assigns; MapBounds returns south, west, north and east edges in that
		/// order.
		/// </summary>
		public Func<IMapAnnotationViewModel, IMapAnnotationViewModel, Task<bool>> ShouldCluster { get; set; }

		public Func<Task<(double S, double W, double N, double E)>> MapBounds { get; set; }
		public Func<Task<double>> DiagonalSize { get; set; }

		/// <summary>
		/// Set by RefreshMapAsync and ReassessClustersAndTrail.
		/// </summary>
		public bool AllowClustering { get; set; }

		#endregion Events
	}
}
