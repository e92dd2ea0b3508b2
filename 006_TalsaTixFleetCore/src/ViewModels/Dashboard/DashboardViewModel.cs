/*
 * Backs the dashboard screen. It holds three chart containers (driving events, average trip
 * distance and average trip duration), exposes the selected site and date as bindable display
 * strings, and opens the site and date pickers. Initialize starts a site lookup without awaiting
 * it and returns the task that loads the saved date preference. LoadGraphData and LoadDetailsData
 * refresh the containers one after another in list order. While the view is shown it listens for
 * display changes to track landscape mode in IsGraphMax, and on iOS it also re-requests every
 * container's graphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Dashboard._Base;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance.Details;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance.Main;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDistance;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration.Details;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration.Main;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.AvTripDuration;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents.Details;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents.Main;
using TalsaTix.Fleet.Core.ViewModels.Dashboard.DrivingEvents;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Fleet.Language;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard
{
    public class DashboardViewModel : BaseViewModel
    {
        private readonly IDashboardManager dashboardManager;
        private readonly IOrganisationManager orgManager;

        /// <summary>
        /// Built lazily on first access to DashboardItems and then reused, so every loop below sees
        /// the same three containers in the same order.
        /// </summary>
        private List<IDashboardContainerBaseViewModel> dashboardItems;

        /// <summary>
        /// True after a display change to landscape; reset to false each time the view appears.
        /// </summary>
        private bool isGraphMax;
        private string selectedDateType;
        private string selectedSiteText;

        public DashboardViewModel(IDashboardManager dashboardManager, IOrganisationManager orgManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            this.dashboardManager = dashboardManager;
            this.orgManager = orgManager;
        }

        public override string NavbarTitle => LanguageResolver.Dashboard;

        /// <summary>
        /// The returned task covers only the date preference. The site lookup runs on its own, so
        /// its completion or failure is not reflected in what Initialize returns.
        /// </summary>
        public override Task Initialize()
        {
            // Site Selection
            System.Threading.Tasks.Task.Run(async () =>
            {
                var siteIdCollection = await dashboardManager.GetDashboardSiteSelections();
                // Exactly one site shows that site's name, and if the lookup returns null the text
                // is left as it was. Any other count, including zero, shows the count and a title,
                // e.g. three ids give "3 " followed by SitesSelectionViewTitle.
                if (siteIdCollection.Count == 1)
                {
                    SiteEntity siteEntity = await orgManager.GetSitebyId(siteIdCollection.First());
                    if (siteEntity != null)
                    {
                        SelectedSiteText = siteEntity.Name;
                    }
                }
                else
                {
                    SelectedSiteText = string.Format("{0} {1}", siteIdCollection.Count, LanguageResolver.SitesSelectionViewTitle);
                }
            });

            // Date Selection
            return System.Threading.Tasks.Task.Run(() =>
            {
                return RefreshDateTypeSelectionAsync();
            });
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            FetchPlatformPermission(CorePermissions.CAN_READ_PERSONAL_PROFILE_PIC.Id);

            // Each appearance starts in the non-maximised state, whatever orientation the last
            // display change reported.
            IsGraphMax = false;

            // Subscribes on the main thread; ViewDisappeared removes the same handler on the main
            // thread, so the pair must stay matched or the handler stays attached after the view
            // is gone.
            InvokeOnMainThread(() =>
            {
                DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
            });
        }

        public override void ViewDisappeared()
        {
            InvokeOnMainThread(() =>
            {
                DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
            });
        }

        #region Dashboard MainWidget

        /// <summary>
        /// On first read this creates the three containers, resolves each main and details widget
        /// through Mvx.IoCConstruct, and passes this view model's log provider and navigation
        /// service.
        /// </summary>
        public List<IDashboardContainerBaseViewModel> DashboardItems
        {
            get
            {
                if (dashboardItems == null)
                {
                    dashboardItems = new List<IDashboardContainerBaseViewModel>()
                    {
                        new DrivingEventsContainerViewModel(
                            Mvx.IoCConstruct<DrivingEventsViewModel>(),
                            Mvx.IoCConstruct<DrivingEventDetailsViewModel>(),
                            LogProvider,
                            NavigationService),
                        new AverageTripDistanceContainerViewModel(
                            Mvx.IoCConstruct<AverageTripDistanceViewModel>(),
                            Mvx.IoCConstruct<AverageTripDistanceDetailsViewModel>(),
                            LogProvider,
                            NavigationService),
                        new AverageTripDurationContainerViewModel(
                            Mvx.IoCConstruct<AverageTripDurationViewModel>(),
                            Mvx.IoCConstruct<AverageTripDurationDetailsViewModel>(),
                            LogProvider,
                            NavigationService)
                    };
                }

                return dashboardItems;
            }
        }

        /// <summary>
        /// Containers are awaited one at a time, so an exception from one stops the rest from
        /// refreshing. With ConfigureAwait(false), code after the first await may run off the
        /// calling thread.
        /// </summary>
        public async Task LoadGraphData()
        {
            foreach (var item in DashboardItems)
            {
                await item.RefreshGraphs().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same sequential pattern as LoadGraphData, but for each container's details graphs.
        /// </summary>
        public async Task LoadDetailsData()
        {
            foreach (var item in DashboardItems)
            {
                await item.RefreshDetailGraphs().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs synchronously over every container, with no data fetch of its own.
        /// </summary>
        public void ResetWhenDateRangeNotSupported()
        {
            foreach (var item in DashboardItems)
            {
                item.ResetDetailGraphWhenDateRangeNotSupported();
            }
        }

        #endregion

        #region Orientation Changes

        /// <summary>
        /// Any non-landscape orientation, including portrait, sets IsGraphMax to false. Only iOS
        /// also refreshes the graphs, and those RefreshGraphs tasks are not awaited, so all
        /// containers refresh concurrently and their errors don't reach this handler.
        /// </summary>
        void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            IsGraphMax = e.DisplayInfo.Orientation == DisplayOrientation.Landscape;
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                foreach (var item in DashboardItems)
                {
                    item.RefreshGraphs();
                }
            }
        }

        #endregion

        #region  Date Type Selection

        /// <summary>
        /// Reads the stored date preference and converts it to its display string with
        /// Extensions.ToStringFromSelectedDateType.
        /// </summary>
        public async Task RefreshDateTypeSelectionAsync()
        {
            var preference = await dashboardManager.GetDashboardDateSelection();
            SelectedDateType = Extensions.ToStringFromSelectedDateType(preference);
        }

        #endregion

        #region Data-bindings
        public bool IsGraphMax
        {
            get => isGraphMax;
            // SetProperty raises a change notification only when the value differs, unlike the two
            // string setters below, which raise one on every assignment.
            set => SetProperty(ref isGraphMax, value);
        }

        /// <summary>
        /// Holds display text, not the enum: it is set from the converted preference or from the
        /// picker result's Name.
        /// </summary>
        public string SelectedDateType
        {
            get => selectedDateType;
            set
            {
                selectedDateType = value;
                RaisePropertyChanged(() => SelectedDateType);
            }
        }

        public string SelectedSiteText
        {
            get => selectedSiteText;
            set
            {
                selectedSiteText = value;
                RaisePropertyChanged(() => SelectedSiteText);
            }
        }

        #endregion Data-bindings

        /// <summary>
        /// The app bar holds a single profile button.
        /// </summary>
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            var appBarButtons = new MvxObservableCollection<AppBarButtonViewModel>();
            appBarButtons.Add(this.CreateProfile());
            return appBarButtons;
        }

        #region Date Selection

        public ICommand DateSelectionCommand
        {
            get
            {
                // Created on first use and cached in dateSelectionCommand, so bindings always get
                // the same command instance.
                dateSelectionCommand = dateSelectionCommand ?? new MvxAsyncCommand(DoDateSelectionAsync);
                return dateSelectionCommand;
            }
        }
        MvxAsyncCommand dateSelectionCommand;

        /// <summary>
        /// Awaits the date picker's result; a null result leaves the current text unchanged,
        /// otherwise its Name becomes the displayed date type.
        /// </summary>
        async Task DoDateSelectionAsync()
        {
            DashboardDateSelectionEntity result = await NavigationService.Navigate<DashboardDateSelectionViewModel, int, DashboardDateSelectionEntity>().ConfigureAwait(false);
            if (result != null)
            {
                SelectedDateType = result.Name;
            }
        }
        #endregion

        #region Sites Selection

        public ICommand SiteSelectionsCommand
        {
            get
            {
                siteSelectionsCommand = siteSelectionsCommand ?? new MvxAsyncCommand(DoSiteSelectionsAsync);
                return siteSelectionsCommand;
            }
        }
        MvxAsyncCommand siteSelectionsCommand;

        /// <summary>
        /// Vibrates, then opens the site picker with an empty string parameter. A null or
        /// whitespace result keeps the current site text.
        /// </summary>
        async Task DoSiteSelectionsAsync()
        {
            UserInteraction.Vibrate();
            var result = await NavigationService.Navigate<DashboardSiteSelectionViewModel, string, string>(string.Empty).ConfigureAwait(false);
            if (!string.IsNullOrWhiteSpace(result))
            {
                SelectedSiteText = result;
            }
        }

        #endregion
    }
}
