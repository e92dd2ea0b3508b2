/*
 * Base for dashboard widgets that load a list of T and show it either as a graph or as an empty
 * message. RefreshWidgetDataAsync does the loading. It reads the dashboard date selection and asks
 * the subclass whether the entity type and date range are supported. It then calls the subclass
 * loader and sets ShowGraph, HasError and EmptyMessage from the outcome. The settings popup, the
 * sort toggle command and RefreshGraphDataAsync all pass SelectedEntityType to that method. Header
 * buttons are built lazily, and every refresh looks up the settings button among them and drives
 * its visibility.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Dashboard
{
    using TalsaTix.Fleet.Common.Enums;
    using TalsaTix.Fleet.Core.Managers;
    using TalsaTix.Fleet.Language;
    using TalsaTix.Fleet.Utilities.Platform.System;
    using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
    using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.Maui.ApplicationModel;
    using Microsoft.Maui.Devices;
    using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

    public abstract class DashboardWidgetBaseViewModel<T> : BaseViewModel
    {
        /// <summary>
        /// Both lists start empty in the constructor; assigning a new list raises change
        /// notification, but adding to a List&lt;T&gt; in place does not.
        /// </summary>
        private List<T> dataList;

        private List<T> dataListFull;

        /// <summary>
        /// Set only by the six-argument constructor; a subclass that uses the two-argument one
        /// leaves this and the two fields below null.
        /// </summary>
        protected readonly IDropDown DropDown;

        protected readonly ISystemActions SystemActions;

        protected readonly IDashboardManager DashboardManager;

        /// <summary>
        /// The Vehicle initializer is overwritten by the base constructor, which sets User, so
        /// every instance starts on User.
        /// </summary>
        private EntityType selectedEntityType = EntityType.Vehicle;
        /// <summary>
        /// Chooses the header layout: a main widget gets only a settings button, any other widget
        /// gets a back button plus settings.
        /// </summary>
        private readonly bool isMainWidget;

        private bool isLoadingGraph;

        private string graphLabelX;

        private string graphLabelY;

        private string graphLabelTop;

        private string widgetTitle;

        private bool isGraphSelected;

        private bool isBackSelected;

        private bool isSelectedDateNotSupported;

        private string emptyMessage;

        private bool showGraph;

        private bool hasError;

        private string toogleLabel;

        private string toogleLabelHighlighted;

        /// <summary>
        /// Flipped by ToogleAsync just before a reload, and cleared by ResetWidget, which does not
        /// reload.
        /// </summary>
        private bool isViewingLeast;

        private IMvxCommand settingsCommand;

        private IMvxCommand goBackCommand;

        private MvvmCross.ViewModels.MvxObservableCollection<WidgetHeaderButtonViewModel> widgetHeaderButtons;

        private IMvxAsyncCommand toogleCommand;

        /// <summary>
        /// Both constructors run this one, so every instance starts with SelectedEntityType set to
        /// User and with non-null empty data lists.
        /// </summary>
        protected DashboardWidgetBaseViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            SelectedEntityType = EntityType.User;
            this.dataList = new List<T>();
            this.dataListFull = new List<T>();
        }

        /// <summary>
        /// Only this overload assigns the drop-down, system actions and dashboard manager, which
        /// the settings menu, MaximiseGraph and RefreshWidgetDataAsync dereference.
        /// </summary>
        protected DashboardWidgetBaseViewModel(bool isMainWidget, IDropDown dropDown, ISystemActions systemActions, IDashboardManager dashboardManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : this(logProvider,navigationService)
        {
            this.isMainWidget = isMainWidget;
            DropDown = dropDown;
            SystemActions = systemActions;
            DashboardManager = dashboardManager;
        }

        public EntityType SelectedEntityType
        {
            get => this.selectedEntityType;
            set => this.SetProperty(ref this.selectedEntityType, value);
        }

        public bool IsLoadingGraph
        {
            get => this.isLoadingGraph;
            set => this.SetProperty(ref this.isLoadingGraph, value);
        }

        /// <summary>
        /// SetProperty compares references for a List, so PropertyChanged fires only when a
        /// different list instance is assigned.
        /// </summary>
        public virtual List<T> DataList
        {
            get => this.dataList;
            set
            {
                this.SetProperty(ref this.dataList, value);              
            }
        }

        public List<T> DataListFull
        {
            get => this.dataListFull;
            set => this.SetProperty(ref this.dataListFull, value);
        }

        public string GraphLabelX
        {
            get => this.graphLabelX;
            set => this.SetProperty(ref this.graphLabelX, value);
        }

        public string GraphLabelY
        {
            get => this.graphLabelY;
            set => this.SetProperty(ref this.graphLabelY, value);
        }

        public string GraphLabelTop
        {
            get => this.graphLabelTop;
            set => this.SetProperty(ref this.graphLabelTop, value);
        }

        public virtual string WidgetTitle
        {
            get => this.widgetTitle;
            set => this.SetProperty(ref this.widgetTitle, value);
        }

        public bool IsGraphSelected
        {
            get => this.isGraphSelected;

            set => this.SetProperty(ref this.isGraphSelected, value);
        }

        /// <summary>
        /// Unlike the SetProperty-backed properties, this notifies on every assignment, so calling
        /// GoBack twice raises two notifications even though the value stays true.
        /// </summary>
        public bool IsBackSelected
        {
            get => this.isBackSelected;
            set
            {
                this.isBackSelected = value;
                this.RaisePropertyChanged(() => this.IsBackSelected);
            }
        }

        /// <summary>
        /// Also notifies on every assignment, including when the value is unchanged.
        /// </summary>
        public bool IsSelectedDateNotSupported
        {
            get => this.isSelectedDateNotSupported;
            set
            {
                this.isSelectedDateNotSupported = value;
                this.RaisePropertyChanged(() => this.IsSelectedDateNotSupported);
            }
        }

        public string EmptyMessage
        {
            get => this.emptyMessage;
            set => this.SetProperty(ref this.emptyMessage, value);
        }

        public bool ShowGraph
        {
            get => this.showGraph;
            set => this.SetProperty(ref this.showGraph, value);
        }

        public bool HasError
        {
            get => this.hasError;
            set => this.SetProperty(ref this.hasError, value);
        }

        public string ToogleLabel
        {
            get => this.toogleLabel;
            set => this.SetProperty(ref this.toogleLabel, value);
        }

        public string ToogleLabelHighlighted
        {
            get => this.toogleLabelHighlighted;
            set => this.SetProperty(ref this.toogleLabelHighlighted, value);
        }

        public long EventId { get; set; }

        public string EventName { get; set; }

        public ModelZonedDateTime DayStart { get; set; }

        public ModelZonedDateTime DayEnd { get; set; }

        public bool IsViewingLeast
        {
            get => this.isViewingLeast;
            set
            {
                this.SetProperty(ref this.isViewingLeast, value);
            }
        }

        /// <summary>
        /// When true and the graph is showing, the settings menu adds a sort toggle entry.
        /// </summary>
        public abstract bool IsViewingDetails { get; }

        /// <summary>
        /// A false result sets HasError, hides the settings button and shows the
        /// unsupported-date-range message; ExecuteRefreshWidgetDataAsync is then not called.
        /// </summary>
        protected abstract bool IsWidgetDataRequestValid(EntityType entityType, SelectedDateType selectedDateType);

        protected virtual async Task RefreshGraphDataAsync()
        {
            await RefreshWidgetDataAsync(SelectedEntityType);
        }

        /// <summary>
        /// Runs only after validation passes; returning false yields the no-data message, and any
        /// exception thrown here is caught by RefreshWidgetDataAsync and handled the same way.
        /// </summary>
        protected abstract Task<bool> ExecuteRefreshWidgetDataAsync(EntityType entityType, SelectedDateType selectedDateType);

        /// <summary>
        /// Picks the target from the live orientation: landscape goes to portrait, anything else to
        /// landscape. It marshals to the main thread because the settings menu calls it from
        /// Task.Run.
        /// </summary>
        protected virtual void MaximiseGraph()
        {          
            InvokeOnMainThread(() => 
            {
                if (!IsMaximised)
                {
                    SystemActions.ForceLandscape();
                }
                else
                {
                    SystemActions.ForcePortrait();
                }
            });
        }

        /// <summary>
        /// Read from the device on each access, so the menu label and MaximiseGraph follow the
        /// actual orientation rather than a stored flag.
        /// </summary>
        public bool IsMaximised => DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape;

        /// <summary>
        /// Created once and cached; the command parameter travels through OpenSettingsMenu to
        /// DropDown.ShowPopup as the sender.
        /// </summary>
        protected IMvxCommand SettingsCommand
        {
            get
            {
                return this.settingsCommand ?? (this.settingsCommand = new MvxCommand<object>(OpenSettingsMenu));
            }
        }

        /// <summary>
        /// Builds a map from menu label to action and hands it to the drop-down. With the graph
        /// showing, it offers the entity switch, maximise or minimise, refresh and, in details
        /// view, a sort toggle. Without the graph, only the entity switch and refresh are offered.
        /// </summary>
        protected virtual void OpenSettingsMenu(object sender)
        {
            Dictionary<string, Action> menuOptions;
            string viewByWho;
            string maximiseState;
            string refresh;

            if (ShowGraph) // if showing graph, show expanded menu
            {
                viewByWho = SelectedEntityType == EntityType.User ? LanguageResolver.ViewByUsers : LanguageResolver.ViewByVehicles;
                menuOptions = new Dictionary<string, Action>()
                         {
                             // change graph to display by entity type
                             [viewByWho] = () =>
                                 {
                                     // The popup callback starts a thread-pool task and returns at
                                     // once, so the entity flip and the refresh run off the UI
                                     // thread.
                                     Task.Run(async () =>
                                     {

                                         // Vehicle becomes User and User becomes Vehicle; any
                                         // other EntityType value also becomes User.
                                         SelectedEntityType = SelectedEntityType == EntityType.User ? EntityType.Vehicle : EntityType.User;
                                         await RefreshWidgetDataAsync(SelectedEntityType);
                                     });

                                 },
                             [maximiseState = !IsMaximised ? LanguageResolver.Maximise : LanguageResolver.Minimise] = () =>
                                     {
                                         // MaximiseGraph switches back to the main thread itself
                                         // before changing orientation.
                                         Task.Run(() =>
                                         {
                                             MaximiseGraph();
                                         });
                                     },
                             [refresh = LanguageResolver.Refresh] = () =>
                                     {
                                         Task.Run(async () =>
                                         {
                                             await RefreshWidgetDataAsync(SelectedEntityType);
                                             
                                         });
                                     }
                         };

                // The sort label names the ordering the user would switch to: while viewing least
                // it offers SortByMost, otherwise SortByLeast.
                if (IsViewingDetails)
                {
                    menuOptions.Add(IsViewingLeast ? LanguageResolver.SortByMost : LanguageResolver.SortByLeast, () =>
                    {
                        Task.Run(async () =>
                        {
                            await ToogleAsync();
                        });
                    });

                }
            }
            else
            {
                // Reached whenever ShowGraph is false, for example while loading, with no data or
                // after an error; maximise and sort are not offered then.
                viewByWho = SelectedEntityType == EntityType.User ? LanguageResolver.ViewByUsers : LanguageResolver.ViewByVehicles;

                menuOptions = new Dictionary<string, Action>()
                         {
                             // change graph to display by entity type
                             [viewByWho] = () =>
                                 {
                                     Task.Run(async () =>
                                     {
                                         
                                         SelectedEntityType = SelectedEntityType == EntityType.User ? EntityType.Vehicle : EntityType.User;
                                         await RefreshWidgetDataAsync(SelectedEntityType);
                                     });
                                 },
                             [refresh = LanguageResolver.Refresh] = () =>
                                     {
                                         Task.Run(async () =>
                                         {                                            
                                             await RefreshWidgetDataAsync(SelectedEntityType);
                                         });
                                     }
                         };
            }
            DropDown.ShowPopup(
                       menuOptions, sender);

           
        }

    

        public IMvxCommand GoBackCommand
        {
            get
            {
                return this.goBackCommand ?? (this.goBackCommand = new MvxCommand(GoBack));
            }
        }

        /// <summary>
        /// Only sets IsBackSelected to true; nothing in this class resets it to false.
        /// </summary>
        public void GoBack()
        {
            this.IsBackSelected = true;
        }

        /// <summary>
        /// Built on first read according to isMainWidget. Because RefreshWidgetDataAsync finds the
        /// settings button here with First, a replacement collection without one sends every
        /// refresh into the no-data path.
        /// </summary>
        public MvvmCross.ViewModels.MvxObservableCollection<WidgetHeaderButtonViewModel> WidgetHeaderButtons
        {
            get => widgetHeaderButtons ?? (widgetHeaderButtons = CreateWidgetHeaderButtons());
            protected set => this.SetProperty(ref widgetHeaderButtons, value);
        }

        public IMvxAsyncCommand ToogleCommand
        {
            get
            {
                return this.toogleCommand ?? (this.toogleCommand = new MvxAsyncCommand(ToogleAsync));
            }
        }

        /// <summary>
        /// The flag is flipped before the reload so the loader already sees the new ordering.
        /// </summary>
        public async Task ToogleAsync()
        {
            this.IsViewingLeast = !this.IsViewingLeast;
            await this.RefreshWidgetDataAsync(this.SelectedEntityType);
        }
      
        /// <summary>
        /// Both layouts put a settings button on the right, which RefreshWidgetDataAsync requires;
        /// every button is created with ordinal 1.
        /// </summary>
        protected MvvmCross.ViewModels.MvxObservableCollection<WidgetHeaderButtonViewModel> CreateWidgetHeaderButtons()
        {
            
            if (isMainWidget)
            {
                //only settings button

                return new MvvmCross.ViewModels.MvxObservableCollection<WidgetHeaderButtonViewModel>
                {
                    WidgetHeaderButtonViewModel.Create(1, WidgetHeaderButtonType.SettingsButton, AppBarButtonPosition.Right, string.Empty,SettingsCommand)
                };
            }


            return new MvvmCross.ViewModels.MvxObservableCollection<WidgetHeaderButtonViewModel>
                {
                    WidgetHeaderButtonViewModel.Create(1, WidgetHeaderButtonType.BackButton, AppBarButtonPosition.Left, LanguageResolver.Back,GoBackCommand),
                    WidgetHeaderButtonViewModel.Create(1, WidgetHeaderButtonType.SettingsButton, AppBarButtonPosition.Right, string.Empty,SettingsCommand)
                };
        }

        /// <summary>
        /// Restores the default ordering flag only; the data is not reloaded here.
        /// </summary>
        public void ResetWidget()
        {
            this.IsViewingLeast = false;
        }

        public override string NavbarTitle => LanguageResolver.Dashboard;

        /// <summary>
        /// Clears HasError, shows the loading state and hides the graph, then validates and loads.
        /// An invalid request sets HasError and the unsupported-range message. A valid request with
        /// no data, or any exception, sets the no-data message. On success, EmptyMessage is left as
        /// it was. The finally block runs on every path, including the early return, so loading
        /// always ends.
        /// </summary>
        public async Task RefreshWidgetDataAsync(EntityType entityType)
        {
            this.HasError = false;
            var hasNoData = false;
            try
            {
                this.IsLoadingGraph = true;
                this.ShowGraph = false;
                SelectedDateType selectedDateType = await this.DashboardManager.GetDashboardDateSelection();
                // Looked up inside the try, so a missing settings button throws into the catch and
                // is shown as no data.
                var settingsButton = this.WidgetHeaderButtons.First(x => x.Type == WidgetHeaderButtonType.SettingsButton);
                HasError = !IsWidgetDataRequestValid(entityType, selectedDateType);
                // Hidden while the request is unsupported, and shown again by the next refresh
                // that passes validation.
                settingsButton.IsVisible = !HasError;

                if (!HasError)
                {
                    var hasData = await ExecuteRefreshWidgetDataAsync(entityType, selectedDateType);
                    hasNoData = !hasData;

                    if (hasNoData)
                    {
                        this.EmptyMessage = LanguageResolver.NoDataCurrentlyAvailable;
                        // The finally block still runs after this return, and it hides the graph
                        // because hasNoData is true.
                        return;
                    }
                }
                else
                {
                    this.EmptyMessage = LanguageResolver.WidgetDoesNotSupportDateRange;
                }
            }
            catch (Exception)
            {
                // Any exception in the try, from the date lookup to the subclass loader, ends with
                // this message and the graph hidden.
                EmptyMessage = LanguageResolver.NoDataCurrentlyAvailable;
                hasNoData = true;
            }
            finally
            {
                // Example: data loaded gives hasNoData false and HasError false, so ShowGraph is
                // true; every other outcome leaves it false.
                this.ShowGraph = !hasNoData && !HasError;
                this.IsLoadingGraph = false;
            }
        }

        public abstract void SetupWidget();

        public virtual DashboardGraphBaseViewModel Graph { get; set; }
	}
}
