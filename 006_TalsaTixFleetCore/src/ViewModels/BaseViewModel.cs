/*
 * Supplies shared behaviour for the app's view models: injected managers, lazily built commands,
 * app bar buttons, validation state, permission lookups, dirty tracking and subscription state.
 * Permission results land in the Permissions dictionary and go through OnUpdatePermission to
 * toggle app bar button visibility, and a combined cost-and-fuel entry is recomputed after every
 * fetch. Dirty tracking compares a model hash, captured when IsDirty is set to false, with the
 * current hash, and raising IsDirty updates the app bar. CheckSubscriptionsAsync both subscribes
 * to and publishes subscription refresh messages, and the resulting state drives the banner texts
 * and whether the clickable text image command does anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Helpers.Dictionary;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Messages;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Core.ViewModels.Notifications;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Fleet.Core.ViewModels.RegionalSettings;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using Newtonsoft.Json;
using FluentValidation;
using FluentValidation.Results;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Fleet.Core.Validation;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using SubscriptionState = TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums.SubscriptionState;
using SystemUserType = TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums.SystemUserType;

namespace TalsaTix.Fleet.Core.ViewModels
{
    /// <summary>
    /// Derived view models override the virtual hooks, such as RefreshDataAsync,
    /// CreateAppBarButtons, OnUpdatePermission and the navigation handlers, while the base keeps
    /// the shared state those hooks read.
    /// </summary>
    public abstract class BaseViewModel : MvxNavigationViewModel, ITalsatixViewModel
    {
        /// <summary>
        /// Stays null until CheckSubscriptionsAsync first runs with connectivity, which is how that
        /// method subscribes to refresh messages only once per instance.
        /// </summary>
        MvxSubscriptionToken _subscriptionRefreshToken;

        /// <summary>
        /// Properties marked MvxInject are set by the MvvmCross container after the object is
        /// built, so they are not yet available while the constructor runs.
        /// </summary>
        [MvxInject]
        public IUserInteraction UserInteraction { get; set; }
        [MvxInject]
        public INotificationManager NotificationManager { get; set; }
        [MvxInject]
        public IOrganisationManager OrganisationManager { get; set; }
        [MvxInject]
        public IPermissionManager PermissionManager { get; set; }
        [MvxInject]
        public ISubscriptionManager SubscriptionManager { get; set; }
        [MvxInject]
        public ISharedContext SharedContext { get; set; }

        /// <summary>
        /// Excluded from Json.NET serialisation of the view model.
        /// </summary>
        [MvxInject]
        [JsonIgnore]
        public IAssetManager AssetManager { get; set; }

        [MvxInject]
        public IMvxMessenger Messenger { get; set; }

        [MvxInject]
        public IUserSettings UserSettings { get; set; }

        [MvxInject]
        public IApplicationConfiguration ApplicationConfiguration { get; set; }

        public BaseViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
        }

        MvxAsyncCommand _clickableTextImageCommand;

        /// <summary>
        /// The command is created on first read and reused afterwards, like the commands below.
        /// </summary>
        public ICommand ClickableTextImageCommand
        {
            get => _clickableTextImageCommand ?? (_clickableTextImageCommand = new MvxAsyncCommand(DoClickTextImageAsync));
        }

        #region Commands

        IMvxAsyncCommand _closeCommand;
        IMvxAsyncCommand _navigateToSettingsCommand;
        IMvxCommand _refreshCommand;
        IMvxAsyncCommand _confirmLoseChangesCommand;

        public IMvxAsyncCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new MvxAsyncCommand(NavigateForCloseAsync)); }
        }

        public IMvxAsyncCommand NavigateToSettingsCommand
        {
            get { return _navigateToSettingsCommand ?? (_navigateToSettingsCommand = new MvxAsyncCommand(NavigateToSettingsAsync)); }
        }

        /// <summary>
        /// The base RefreshDataAsync throws, so executing this command fails on any view model that
        /// does not override RefreshDataAsync.
        /// </summary>
        public IMvxCommand RefreshCommand
        {
            get { return _refreshCommand ?? (_refreshCommand = new MvxAsyncCommand(RefreshDataAsync)); }
        }

        public IMvxAsyncCommand ConfirmLoseChangesCommand
        {
            get { return _confirmLoseChangesCommand = new MvxAsyncCommand(ConfirmLoseChangesAsync); }
        }

        #endregion

        #region Command methods

        /// <summary>
        /// Asks for confirmation only when IsDirty reports unsaved changes, and the answer goes to
        /// ConfirmLoseChangesResultHandler. With no changes the view model closes straight away.
        /// </summary>
        protected virtual async Task ConfirmLoseChangesAsync()
        {
            UserInteraction.Vibrate();

            if (IsDirty)
            {
                UserInteraction.Confirm(LanguageResolver.ConfirmChangesMessage, ConfirmLoseChangesResultHandler,
                    LanguageResolver.ConfirmChangesTitle, LanguageResolver.Yes, LanguageResolver.No);
            }
            else
            {
                await NavigationService.Close(this).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// True only when the asset manager reports the organisation's asset count as NoAssets.
        /// </summary>
        public async Task<bool> CheckIfOrgHasNoAssets()
        {
            var assetCountForOrg = await AssetManager.FetchAssetCountForOrg().ConfigureAwait(false);
            return assetCountForOrg == OrganisationAssetCount.NoAssets;
        }

        /// <summary>
        /// Sets the flags that choose between the empty-state views. Example: an organisation with
        /// no assets, where the user may create assets, sets NoAssetsForOrgAndUserCanCreateAssets
        /// and therefore ShouldShowNoNotificationsNoEventNotificationsView, whatever the rule
        /// count.
        /// </summary>
        public async Task DetermineIfNoNotificationViewOrNoAssetViewShouldShowAsync()
        {
            var noAssetsForOrg = await CheckIfOrgHasNoAssets().ConfigureAwait(false);
            // Assigning this property also swaps NoEventNotificationsTitle and
            // NoEventNotificationsSubTitle through its setter.
            NoAssetsForOrgAndUserCanCreateAssets = noAssetsForOrg &&
                                                   PermissionManager.AuthorizeByPermissionId(CorePermissions.CanCreateAssets.Id, SharedContext.IsLight);

            var rules = await NotificationManager.FetchNotificationRules();
            var rulesCount = rules.Count;

            var userCanCreateNotifications =
                PermissionManager.AuthorizeByPermissionId(CorePermissions.CAN_CREATE_NOTIFICATIONS.Id, SharedContext.IsLight);
            // True either when assets are missing and can be created, or when the user may create
            // notifications but has no rules yet.
            ShouldShowNoNotificationsNoEventNotificationsView = NoAssetsForOrgAndUserCanCreateAssets ||
                                                                (userCanCreateNotifications && rulesCount == 0);

            var hasSubscriptions = await SubscriptionManager.HasAvailableSubscriptionsAsync();

            //check commission states
            var assets = await AssetManager.FetchAssets(true, 0);
            // A null asset list counts as having no commissioned asset.
            var hasCommissionedAsset = assets != null &&
                                         assets.Any(x => x.IsCommissioned);
 

            // False outside light mode. In light mode the subtitle stays visible until there is at
            // least one commissioned asset and available subscriptions. Example: light mode with a
            // commissioned asset but no subscriptions gives true.
            ShouldShowEventNotificationSubTitle = SharedContext.IsLight && !(hasCommissionedAsset && hasSubscriptions);
        }

        /// <summary>
        /// Does nothing while the subscription is disabled. Otherwise it opens asset creation when
        /// the organisation has no assets and the user may create them, and else opens a new, empty
        /// notification rule, which needs a selected organisation.
        /// </summary>
        async Task DoClickTextImageAsync()
        {
            if (SubscriptionDisabled)
                return;
            if (!NoAssetsForOrgAndUserCanCreateAssets)
            {
                var selectedOrg = await OrganisationManager.LoadSelectedOrganisation();
                // Without a selected organisation no rule page opens, and the user gets a toast
                // instead.
                if (selectedOrg is null)
                {
                    UserInteraction.ToastAlert(LanguageResolver.NotificationSelectOrg, 4000);
                    return;
                }

                await NavigationService.Navigate<NotificationRuleViewModel, NotificationRuleEntity>(new NotificationRuleEntity()).ConfigureAwait(false);

            }
            else
            {
                await NavigationService.Navigate<CreateAssetViewModel>();
            }
        }

        /// <summary>
        /// Receives the user's answer from the confirmation dialog. A "no" leaves the view model
        /// open.
        /// </summary>
        protected virtual void ConfirmLoseChangesResultHandler(bool hasConfirmed)
        {
            if (hasConfirmed)
                NavigationService.Close(this);
        }

        /// <summary>
        /// Vibrates as feedback before closing, as ConfirmLoseChangesAsync does.
        /// </summary>
        protected virtual Task NavigateForCloseAsync()
        {
            UserInteraction.Vibrate();

            return NavigationService.Close(this);
        }

        protected virtual Task NavigateToSettingsAsync()
        {
            // On Talsatix devices the active map trail is stopped before leaving for settings.
            if (ApplicationConfiguration.GetDeviceType() == DeviceType.Talsatix)
            {
                Messenger.Publish(new MapStopActiveTrailMessage(this));
            }

            // Navigation goes ahead whether or not a trail stop message was published.
            return NavigationService.Navigate<RegionalAndProfileSettingsViewModel>();
        }

        /// <summary>
        /// Derived view models that expose RefreshCommand must override this, because the base
        /// implementation throws NotImplementedException.
        /// </summary>
        protected virtual Task RefreshDataAsync()
        {
            throw new NotImplementedException("Implement your own refeshing logic");
        }

        #endregion

        #region AppBar

        /// <summary>
        /// Returns an empty collection by default. Derived view models override it to supply their
        /// buttons, and AppBarButtons reads the result once.
        /// </summary>
        protected virtual MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() => new MvxObservableCollection<AppBarButtonViewModel>();

        public MvxObservableCollection<AppBarButtonViewModel> AppBarButtons
        {
            get
            {
                // The collection is built on first read only. It is stored in the field before the
                // permission fetch because FetchPlatformPermission ends in OnUpdatePermission,
                // which reads AppBarButtons again, and with the field set that read returns this
                // same collection instead of building another.
                if (_appBarButtons == null)
                {
                    _appBarButtons = CreateAppBarButtons();
                    if (_appBarButtons.Any(x => x.Type == AppBarButtonType.UserDp))
                    {
                        // A profile picture button triggers a synchronous platform permission
                        // check, and its result sets that button's visibility.
                        FetchPlatformPermission(CorePermissions.CAN_READ_PERSONAL_PROFILE_PIC.Id);
                    }
                }

                return _appBarButtons;
            }
            // Assigning a collection here skips the profile picture permission check that runs
            // when the collection is first created.
            protected set => SetProperty(ref _appBarButtons, value);
        }
        MvxObservableCollection<AppBarButtonViewModel> _appBarButtons;

        #endregion

        #region Properties

        public virtual string NavbarTitle
        {
            get => _navbarTitle;
            set => SetProperty(ref _navbarTitle, value);
        }
        string _navbarTitle;

        /// <summary>
        /// Only view models that implement IDirtyCheckViewModel can ever report dirty.
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                bool result = false;
                if (this is IDirtyCheckViewModel concreteViewModel)
                {
                    // Until a clean hash has been captured this stays false, so a model counts as
                    // dirty only after IsDirty was set to false once and the check model's hash
                    // has changed since. Example: hash "A" captured, an edit yields "B" and
                    // IsDirty is true; editing back to "A" makes it false again.
                    result = !string.IsNullOrEmpty(_cleanHash) && concreteViewModel.FetchCheckModel().GetHash() != _cleanHash;
                }

                return result;
            }

            // Setting false snapshots the current hash as the clean state and raises IsDirty.
            // Setting true is ignored, since dirtiness is always computed from the hashes.
            set
            {
                if (this is IDirtyCheckViewModel concreteViewModel)
                {
                    if (value == false)
                    {
                        _cleanHash = concreteViewModel.FetchCheckModel().GetHash();
                        RaisePropertyChanged(nameof(IsDirty));
                    }
                }
            }
        }

        /// <summary>
        /// Every IsDirty change notification first updates the dirty state of the app bar buttons,
        /// so the buttons follow unsaved changes before listeners are told.
        /// </summary>
        public override Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            if (this is IDirtyCheckViewModel concreteViewModel && changedArgs.PropertyName == nameof(IsDirty))
            {
                concreteViewModel.UpdateAppBarButtonsDirtyState(IsDirty);
            }
            return base.RaisePropertyChanged(changedArgs);
        }

        /// <summary>
        /// Indicates if a task is performed for which you will want to show a loader
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                // The extra notifications run only when the value actually changed. IsNotLoading
                // has no setter, so it has to be raised here to refresh its bindings.
                if (SetProperty(ref _isLoading, value))
                {
                    RaisePropertyChanged(nameof(IsLoading));
                    RaisePropertyChanged(nameof(IsNotLoading));
                }
            }
        }
        bool _isLoading;

        /// <summary>
        /// Raises a change notification on every assignment, even when the value is the same.
        /// </summary>
        public bool ShouldShowNoNotificationsNoEventNotificationsView
        {
            get => _shouldShowNoNotificationsView;
            set
            {
                _shouldShowNoNotificationsView = value;
                RaisePropertyChanged(nameof(ShouldShowNoNotificationsNoEventNotificationsView));
            }
        }
        string _cleanHash;
        bool _shouldShowNoNotificationsView;
        bool _shouldShowEventNotificationSubTitle;
        bool _noAssetsForOrg;
        string _noEventNotificationsTitle;
        string _noEventNotificationsSubTitle;

        public bool ShouldShowEventNotificationSubTitle
        {
            get => _shouldShowEventNotificationSubTitle;
            set
            {
                _shouldShowEventNotificationSubTitle = value;
                RaisePropertyChanged(nameof(ShouldShowEventNotificationSubTitle));
            }
        }

        /// <summary>
        /// Also sets the empty-state texts. With no assets the title and subtitle point to adding a
        /// vehicle; otherwise they point to adding event notifications.
        /// </summary>
        public bool NoAssetsForOrgAndUserCanCreateAssets
        {
            get => _noAssetsForOrg;
            set
            {
                _noAssetsForOrg = value;
                RaisePropertyChanged(nameof(NoAssetsForOrgAndUserCanCreateAssets));

                NoEventNotificationsTitle = _noAssetsForOrg ? LanguageResolver.VehicleCreateNotification : LanguageResolver.NoEventNotificationsTitle;
                NoEventNotificationsSubTitle = _noAssetsForOrg ? LanguageResolver.AddVehicleNoVehicle : LanguageResolver.AddEventNotifications;
            }
        }

        public string NoEventNotificationsTitle
        {
            get => _noEventNotificationsTitle;
            set
            {
                _noEventNotificationsTitle = value;
                RaisePropertyChanged(nameof(NoEventNotificationsTitle));
            }
        }

        public string NoEventNotificationsSubTitle
        {
            get => _noEventNotificationsSubTitle;
            set
            {
                _noEventNotificationsSubTitle = value;
                RaisePropertyChanged(nameof(NoEventNotificationsSubTitle));
            }
        }

        /// <summary>
        /// False in the base; derived view models override it.
        /// </summary>
        public virtual bool NoEventNotificationsAndNoOrgAssets { get; }



        public bool HasFetched
        {
            get => _hasFetched;
            set
            {
                SetProperty(ref _hasFetched, value);
            }
        }
        bool _hasFetched;

        public bool IsFetchingPositions
        {
            get => _isFetchingPositions;
            set
            {
                SetProperty(ref _isFetchingPositions, value);
            }
        }
        bool _isFetchingPositions;

        /// <summary>
        /// Inverse property of <see cref="IsLoading"/>
        /// </summary>
        public bool IsNotLoading
        {
            get
            {
                // Computed from IsLoading rather than stored, and raised by the IsLoading setter.
                return !IsLoading;
            }
        }
        
        /// <summary>
        /// Indicates if a task is performed for which you will want to show a loader
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                SetProperty(ref _isRefreshing, value);
            }
        }
        bool _isRefreshing;

        #endregion

        #region Permission properties

        /// <summary>
        /// All errors.
        /// </summary>
        public ObservableDictionary<string, MValidationError> Errors
        {
            get
            {
                // Created on first read, so bindings never see null.
                return this._errors ?? (this._errors = new ObservableDictionary<string, MValidationError>());
            }
            set
            {
                SetProperty(ref this._errors, value);
            }
        }
        ObservableDictionary<string, MValidationError> _errors;

        /// <summary>
        /// All permissions.
        /// </summary>
        public ObservableDictionary<int, bool> Permissions
        {
            get
            {
                // Created on first read as well. The setter is private, so other classes can
                // change entries but cannot replace the dictionary.
                return this._permissions ?? (this._permissions = new ObservableDictionary<int, bool>());
            }
            private set
            {
                SetProperty(ref this._permissions, value);
            }
        }
        ObservableDictionary<int, bool> _permissions;

        /// <summary>
        /// Validation errors.
        /// </summary>
        public IList<ValidationFailure> ValidationErrors
        {
            get
            {
                return _validationErrors;
            }
            set
            {
                SetProperty(ref _validationErrors, value);
            }
        }
        IList<ValidationFailure> _validationErrors;

        /// <summary>
        /// Returns true if the model is valid.
        /// </summary>
        public bool IsModelValid
        {
            get
            {
                return _isModelValid;
            }
            set
            {
                SetProperty(ref _isModelValid, value);
            }
        }
        /// <summary>
        /// Starts true, so a model counts as valid until a validation call reports otherwise.
        /// </summary>
        bool _isModelValid = true;

        #endregion

        public bool NotificationRecieved
        {
            get => _notificationReceived;
            set
            {
                // When the value is unchanged, SetProperty raises nothing, so the notification is
                // raised by hand; a second push while the flag is already true still reaches
                // listeners.
                if (!SetProperty(ref _notificationReceived, value))
                    RaisePropertyChanged(nameof(NotificationRecieved));
            }
        }
        bool _notificationReceived;

        #region Validation

        /// <summary>
        /// These wrappers hand validation to the supplied IValidateRequest together with the
        /// validator type, and they pass forceValidate through unchanged.
        /// </summary>
        public ValidateResult Validate<TRequest, TValidator>(IValidateRequest validateRequest, TRequest validationInput, bool forceValidate = false)
            where TRequest : class
            where TValidator : class, IValidator, new()
        {
            return validateRequest.Validate<TRequest, TValidator>(validationInput, forceValidate);
        }

        public ValidateResult ValidateProperty<TRequest, TValidator>(IValidateRequest validateRequest, TRequest validationInput, bool forceValidate = false, params string[] properties) where TRequest : class where TValidator : class, IValidator<TRequest>, new()
        {
            return validateRequest.ValidateProperty<TRequest, TValidator>(validationInput, forceValidate, properties);
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member, so a call from a property
        /// setter validates only that property. A pass removes the property's entry from Errors,
        /// and a failure stores the first error under the property name.
        /// </summary>
        public void ValidateChange<TRequest, TValidator>(IValidateRequest validateRequest, TRequest request, bool forceValidate = false, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) where TRequest : class where TValidator : class, IValidator<TRequest>, new()
        {
            var validateResult = ValidateProperty<TRequest, TValidator>(validateRequest, request, forceValidate, propertyName);

            if (validateResult.IsValid)
            {
                Errors.Remove(propertyName);
            }
            else
            {
                var error = validateResult.Errors.FirstOrDefault();
                Errors[propertyName] = error.Value;
            }

            // Each call overwrites IsModelValid, so it reflects the property checked last, not
            // every entry in Errors.
            IsModelValid = validateResult.IsValid;

            // Errors is changed in place, so it is raised explicitly to make bindings read it
            // again.
            RaisePropertyChanged(() => this.Errors);
        }

        public Task<ValidateResult> ValidatePropertyAsync<TRequest, TValidator>(IValidateRequest validateRequest, TRequest validationInput, bool forceValidate = false, params string[] properties)
            where TRequest : class
            where TValidator : class, IValidator<TRequest>, new()
        {
            return validateRequest.ValidatePropertyAsync<TRequest, TValidator>(validationInput, forceValidate, properties);
        }

        /// <summary>
        /// Follows the same flow as ValidateChange, but awaits the asynchronous validation first.
        /// </summary>
        public async Task ValidateChangeAsync<TRequest, TValidator>(IValidateRequest validateRequest, TRequest request, bool forceValidate = false, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            where TRequest : class
            where TValidator : class, IValidator<TRequest>, new()
        {
            //validate
            var validateResult = await ValidatePropertyAsync<TRequest, TValidator>(validateRequest, request, forceValidate, propertyName).ConfigureAwait(false);

            if (validateResult.IsValid)
            {
                Errors.Remove(propertyName);
            }
            else
            {
                var error = validateResult.Errors.FirstOrDefault();
                Errors[propertyName] = error.Value;
            }

            IsModelValid = validateResult.IsValid;

            RaisePropertyChanged(() => this.Errors);
        }

        /// <summary>
        /// Validates the whole model at once and stores FluentValidation's full failure list in
        /// ValidationErrors. It does not touch the per-property Errors dictionary.
        /// </summary>
        public virtual void ValidateModel<T>(AbstractValidator<T> validator, T model)
        {
            var validationResults = validator.Validate(model);
            ValidationErrors = validationResults.Errors;
            IsModelValid = validationResults.IsValid;
        }

        #endregion

        #region Permission

        /// <summary>
        /// Checks the given permissions against the current site from SharedContext. Each result is
        /// stored and passed to the matching app bar button, and then the combined cost-and-fuel
        /// entry is recomputed from the updated dictionary.
        /// </summary>
        public async Task FetchPermissionForSiteContextAsync(List<int> permissionIds)
        {
            var permissions = await PermissionManager.AuthorizeByPermissionIdsAndGroupAsync(permissionIds, SharedContext.SiteId).ConfigureAwait(false);

            foreach (var permission in permissions)
            {
                Permissions[permission.Key] = permission.Value;
                OnUpdatePermission(permission.Key, permission.Value);
            }
            UpdateSharedPermissions();
        }

        /// <summary>
        /// Checks a single permission against the site, with the same store, notify and recompute
        /// steps.
        /// </summary>
        protected async Task FetchPermissionForSiteContextAsync(int permissionId)
        {
            var hasPermission = await PermissionManager.AuthorizeByPermissionIdAsync(permissionId, SharedContext.SiteId).ConfigureAwait(false);
            Permissions[permissionId] = hasPermission;
            OnUpdatePermission(permissionId, hasPermission);

            UpdateSharedPermissions();
        }

        /// <summary>
        /// Checks a permission at platform level, using the light-mode flag instead of a site, and
        /// runs synchronously.
        /// </summary>
        protected void FetchPlatformPermission(int permissionId)
        {
            var hasPermission = PermissionManager.AuthorizeByPermissionId(permissionId, SharedContext.IsLight);
            Permissions[permissionId] = hasPermission;
            OnUpdatePermission(permissionId, hasPermission);

            UpdateSharedPermissions();
        }

        /// <summary>
        /// TryGetValue yields false for an entry that was never fetched, so the combined permission
        /// is true only when both cost and fuel were fetched and granted. Example: cost true and
        /// fuel not yet fetched gives false; after fuel comes back true, the combined entry turns
        /// true.
        /// </summary>
        void UpdateSharedPermissions()
        {
            Permissions.TryGetValue(CorePermissions.CAN_CREATE_FUEL.Id, out var hasFuelPermission);
            Permissions.TryGetValue(CorePermissions.CAN_CREATE_COST.Id, out var hasCostPermission);
            Permissions[SharedPermissionConstants.CAN_CREATE_COST_AND_FUEL.Id] = hasCostPermission && hasFuelPermission;
            OnUpdatePermission(SharedPermissionConstants.CAN_CREATE_COST_AND_FUEL.Id, (hasCostPermission && hasFuelPermission));
        }

        /// <summary>
        /// SingleOrDefault throws if two app bar buttons share the same PermissionId, and a
        /// permission with no matching button changes nothing. Derived classes can override this to
        /// react to other permissions.
        /// </summary>
        protected virtual void OnUpdatePermission(int permissionId, bool hasPermission)
        {
            var appBarButtonViewModel = AppBarButtons.SingleOrDefault(x => x.PermissionId == permissionId);
            if (appBarButtonViewModel != null)
                appBarButtonViewModel.IsVisible = hasPermission;
        }

        /// <summary>
        /// Writes to the permission manager's GlobalPermissions rather than to this view model's
        /// Permissions. Each entry is true only when the user holds the permission at platform
        /// level and for at least one site.
        /// </summary>
        protected async Task UpdateAssetPermissionsAsync()
        {
            var hasAppPermission = PermissionManager.AuthorizeByPermissionId(CorePermissions.CanCreateAssets.Id, SharedContext.IsLight);
            var hasSharedPermission = await PermissionManager.HasPermissionForAnySiteAsync(CorePermissions.CanCreateAssets.Id);
            PermissionManager.GlobalPermissions[CorePermissions.CanCreateAssets.Id] = hasAppPermission && hasSharedPermission;

            var hasAppPermissionToUpdateAssets = PermissionManager.AuthorizeByPermissionId(CorePermissions.CanUpdateAssets.Id, SharedContext.IsLight);
            var hasSharedPermissionToUpdateAssets = await PermissionManager.HasPermissionForAnySiteAsync(CorePermissions.CanUpdateAssets.Id);
            PermissionManager.GlobalPermissions[CorePermissions.CanUpdateAssets.Id] = hasAppPermissionToUpdateAssets && hasSharedPermissionToUpdateAssets;
        }

        #endregion

        /// <summary>
        /// Sets NotificationRecieved, whose setter raises a notification even when the flag is
        /// already true.
        /// </summary>
        protected virtual void OnPushNotificationRecieved(ShowPushEventMessage message) => NotificationRecieved = true;

        #region SUBSCRIPTIONS
        /// <summary>
        /// Does nothing offline. Online, it subscribes to refresh messages once and then publishes
        /// a state. In light mode the organisation's subscriptions decide it, with InTrashCan ahead
        /// of PastDue and Active otherwise, including when the collection is null. Outside light
        /// mode it publishes Active straight away.
        /// </summary>
        protected virtual async Task CheckSubscriptionsAsync()
        {
            if (SharedContext.HasInternetConnectivity)
            {
                if (_subscriptionRefreshToken == null)
                {
                    // The token goes both to the subscription manager and to the field, and a set
                    // field is what stops later calls from subscribing again.
                    SubscriptionManager.SubscriptionRefreshToken = Messenger.Subscribe<SubscriptionRefreshMessage>(OnRefreshSubscriptionState);
                    _subscriptionRefreshToken = SubscriptionManager.SubscriptionRefreshToken;
                }

                if (SharedContext.IsLight)
                {
                    var collection = await SubscriptionManager.GetSubscriptionDetailCollectionByOrgIdAsync();
                    // Example: a collection that holds both PastDue and InTrashCan publishes
                    // InTrashCan.
                    if (collection is { } && collection.Any(x => x.State == SubscriptionState.InTrashCan))
                    {
                        Messenger.Publish(new SubscriptionRefreshMessage(this, SubscriptionState.InTrashCan));
                    }
                    else
                    {
                        if (collection is { } && collection.Any(x => x.State == SubscriptionState.PastDue))
                        {
                            Messenger.Publish(new SubscriptionRefreshMessage(this, SubscriptionState.PastDue));

                        }
                        else
                        {
                            Messenger.Publish(new SubscriptionRefreshMessage(this, SubscriptionState.Active));
                        }
                    }
                }
                else
                {
                    Messenger.Publish(new SubscriptionRefreshMessage(this, SubscriptionState.Active));
                }
            }
        }

        /// <summary>
        /// Runs for each refresh message, including ones this instance published, so a published
        /// state reaches SubscriptionState through here.
        /// </summary>
        void OnRefreshSubscriptionState(SubscriptionRefreshMessage subscriptionRefreshMessage)
        {
            SubscriptionState = subscriptionRefreshMessage.SubscriptionState;
        }

        /// <summary>
        /// Besides storing the state, the setter recomputes SubscriptionDisabled and raises both
        /// banner texts, because they are derived from the state.
        /// </summary>
        public virtual SubscriptionState SubscriptionState
        {
            get => _subscriptionState;
            set 
            {
                SetProperty(ref _subscriptionState, value);
                // Only InTrashCan disables actions. PastDue leaves them enabled but still produces
                // banner text.
                if (_subscriptionState == SubscriptionState.InTrashCan)
                    SubscriptionDisabled = true;
                else SubscriptionDisabled = false;

                RaisePropertyChanged(() => SubscriptionBannerTopText);
                RaisePropertyChanged(() => SubscriptionBannerBottomText);
            }
        }
        SubscriptionState _subscriptionState;

        public virtual bool SubscriptionDisabled
        {
            get => _subscriptionDisabled;
            set
            {
                SetProperty(ref _subscriptionDisabled, value);
            }
        }
        bool _subscriptionDisabled;

        /// <summary>
        /// Empty for Active and any other state not listed. The setter discards assigned values,
        /// because the text is always derived from SubscriptionState.
        /// </summary>
        public virtual string SubscriptionBannerTopText
        {
            get
            {
                switch (SubscriptionState)
                {
                    case SubscriptionState.PastDue:
                        return LanguageResolver.SubscriptionArrears;
                    case SubscriptionState.InTrashCan:
                        return LanguageResolver.SubscriptionSuspended;
                }
                return "";
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// For PastDue and InTrashCan, admins get the text pointing to the web and every other user
        /// type is told to contact an admin. Other states give an empty string.
        /// </summary>
        public virtual string SubscriptionBannerBottomText 
        { 
            get
            {
                switch (SubscriptionState)
                {
                    case SubscriptionState.PastDue:
                    case SubscriptionState.InTrashCan:
                        if (UserSettings.SystemUserType != SystemUserType.Admin)
                        {
                            return LanguageResolver.SubscriptionContactAdmin;
                        }
                        else return LanguageResolver.SubscriptionNavigateToWeb;
                }
                return "";
            }
            set { return; } 
        }
        #endregion
    }
}
