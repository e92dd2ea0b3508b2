/*
 * Lets the user choose a tracking icon and a colour for an asset, starting from the (icon, colour)
 * pair passed in on navigation and publishing the final choice when saved. Initialize builds fresh
 * entity view models from that pair, falling back to defaults, and runs them through the same
 * SelectIcon and SelectIconColour paths that the view's commands use. Each selection clears the
 * Selected flag on every list item and then marks the one whose key matches, ignoring case. Icon
 * items read the current colour through a delegate and are wired to _onColorChanged when their
 * list is built, so picking a colour makes every icon refresh.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TalsaTix.Fleet.Core
{
    public class TrackingIconViewModel : BaseViewModel<(string, string)>, IDirtyCheckViewModel
    {
        public TrackingIconViewModel(MvvmCross.Logging.IMvxLogProvider logProvider,
            MvvmCross.Navigation.IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            NavbarTitle = LanguageResolver.SelectTrackingIcon;
        }
		#region Commands

		private IMvxAsyncCommand _saveCommand;
		/// <summary>
		/// Multicast handler collecting each icon item's RaiseInstanceChanged; it is filled only
		/// when TrackingIconList is first built, which SelectIcon does before SelectIconColour
		/// raises it in Initialize.
		/// </summary>
		private EventHandler _onColorChanged;

		protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
		{
			return this.CreateDirtyCheckButtons();
		}
		public string SelectIconLabel => LanguageResolver.SelectIcon;
		public string SelectColourLabel => LanguageResolver.SelectColour;

		public IMvxAsyncCommand SaveCommand => _saveCommand ??
			(_saveCommand = new MvxAsyncCommand(DoSaveAsync));

		/// <summary>
		/// Falls back to the default icon and colour keys when nothing is selected, then publishes
		/// the choice before closing so the asset screen can refresh.
		/// </summary>
		private async Task DoSaveAsync()
		{
			UserInteraction.Vibrate();

			// Send message to tell the asset's screen to refresh.
			Messenger.Publish(new TrackingIconSelectedMessage(this,
				new AssetEntity()
				{
					Icon = SelectedIcon != null ? SelectedIcon.Icon : AssetIcon.DefaultAssetIcon.Key,
					IconColour = SelectedIconColour != null ? SelectedIconColour.Colour : AssetIcon.DefaultAssetIconColour.Key
				}));

			await NavigationService.Close(this).ConfigureAwait(false);
		}

		private MvxAsyncCommand<TrackingIconEntityViewModel> _iconSelectedCommand;
		public ICommand IconSelectedCommand
		{
			get
			{
				_iconSelectedCommand = _iconSelectedCommand ??
				                       new MvxAsyncCommand<TrackingIconEntityViewModel>(SelectIcon);
				return _iconSelectedCommand;
			}
		}

		/// <summary>
		/// A null argument leaves the earlier selection in place, because the SelectedIcon setter
		/// ignores null, and only SelectionChanged is set.
		/// </summary>
		private async Task SelectIcon(TrackingIconEntityViewModel selectedIcon)
		{
			UserInteraction.Vibrate();

			SelectedIcon = selectedIcon;
			if (SelectedIcon != null)
			{
				ResetIconSelections();

				// Only make the selection if we can find the View Model
				var vm = TrackingIconList.FirstOrDefault(x =>
					x.Icon.ToLower() == SelectedIcon.Icon.ToLower());
				if (vm != null)
				{
					vm.Selected = true;
				}
				RaisePropertyChanged(() => IsDirty);
				RaisePropertyChanged(() => Instance);
				HasAssetIconChanged = true;
			}
			SelectionChanged = true;
		}

		/// <summary>
		/// Returns this so that bindings on Instance re-evaluate whenever PropertyChanged is raised
		/// for it.
		/// </summary>
		public TrackingIconViewModel Instance => this;

		#endregion

		#region Bindings
		private TrackingIconEntityViewModel _selectedIcon;

		public TrackingIconEntityViewModel SelectedIcon
		{
			get => _selectedIcon;
			// Null is ignored, so once set, the selection can be changed but never cleared.
			set
			{
				if (value != null)
				{
					_selectedIcon = value;
					RaisePropertyChanged(() => SelectedIcon);
				}
			}
		}

		private List<TrackingIconEntityViewModel> _trackingIconList;

		public List<TrackingIconEntityViewModel> TrackingIconList
		{
			get
			{
				// Built once on first access, so SharedContext.IsLight is read only at that
				// moment.
				if (_trackingIconList == null)
				{
					_trackingIconList = new List<TrackingIconEntityViewModel>();
					var trackingIconKeys = AssetIcon.TrackingIcons(SharedContext.IsLight);
					foreach (var icon in trackingIconKeys)
					{
						var model = new TrackingIconEntityViewModel()
						{
							Icon = icon,
							Colour = () => SelectedIconColour
						};
						_trackingIconList.Add(model);
						// Hooks the item to colour changes, which SelectIconColour raises.
						_onColorChanged += model.RaiseInstanceChanged;
					}
				}
				return _trackingIconList;
			}
		}

		private void ResetIconSelections()
		{
			foreach (var trackingIcon in TrackingIconList)
			{
				trackingIcon.Selected = false;
			}
		}

		private MvxAsyncCommand<TrackingColourEntityViewModel> _iconColourSelectedCommand;
		public ICommand IconColourSelectedCommand
		{
			get
			{
				_iconColourSelectedCommand = _iconColourSelectedCommand ??
				                             new MvxAsyncCommand<TrackingColourEntityViewModel>(SelectIconColour);
				return _iconColourSelectedCommand;
			}
		}

		/// <summary>
		/// Same pattern as SelectIcon: a null argument changes only SelectionChanged.
		/// </summary>
		private async Task SelectIconColour(TrackingColourEntityViewModel selectedIconColour)
		{
			UserInteraction.Vibrate();

			SelectedIconColour = selectedIconColour;
			if (SelectedIconColour != null)
			{
				ResetIconColourSelections();

				// Only make the selection if we can find the View Model
				var vm = TrackingIconColourList.FirstOrDefault(x =>
					x.Colour.ToLower() == SelectedIconColour.Colour.ToLower());
				if (vm != null)
				{
					vm.Selected = true;
				}

				// Raised for SelectedIcon too, since the shown icon depends on the colour.
				RaisePropertyChanged(() => SelectedIcon);
				RaisePropertyChanged(() => IsDirty);
				RaisePropertyChanged(() => Instance);
				// Tells every icon item to refresh with the new colour.
				_onColorChanged(this, EventArgs.Empty);
				HasAssetIconChanged = true;
			}
			SelectionChanged = true;
		}

		private TrackingColourEntityViewModel _selectedIconColour;

		public TrackingColourEntityViewModel SelectedIconColour
		{
			get => _selectedIconColour;
			set
			{
				if (value != null)
				{
					_selectedIconColour = value;
					RaisePropertyChanged(() => SelectedIconColour);
				}
			}
		}

		private bool _hasAssetIconChanged;
		public bool HasAssetIconChanged
		{
			get => _hasAssetIconChanged;
			set
			{
				_hasAssetIconChanged = value;
				RaisePropertyChanged(() => HasAssetIconChanged);
			}
		}

		private bool _selectionChanged;
		public bool SelectionChanged
		{
			get => _selectionChanged;
			set
			{
				_selectionChanged = value;
				RaisePropertyChanged(() => SelectionChanged);
			}
		}

		private List<TrackingColourEntityViewModel> _trackingIconColourList;
		public List<TrackingColourEntityViewModel> TrackingIconColourList
		{
			get
			{
				if (_trackingIconColourList == null)
				{
					_trackingIconColourList = new List<TrackingColourEntityViewModel>();

					// Only the keys of the colour table become list items.
					foreach (var kvp in AssetIcon.AssetIconColours())
					{
						_trackingIconColourList.Add(new TrackingColourEntityViewModel()
						{
							Colour = kvp.Key
						});
					}
				}
				return _trackingIconColourList;
			}
		}

		private void ResetIconColourSelections()
		{
			foreach (var iconColour in TrackingIconColourList)
			{
				iconColour.Selected = false;
			}
		}

		/// <summary>
		/// SelectIcon and SelectIconColour contain no await, so although not awaited here, each
		/// runs to completion synchronously before the next line.
		/// </summary>
		public override Task Initialize()
		{
			IsLoading = true;
			try
			{
				var trackingIcon = new TrackingIconEntityViewModel()
				{
					Colour = () => SelectedIconColour
				};
				var iconColour = new TrackingColourEntityViewModel();

				// Set navigation values if there
				trackingIcon.Icon = NavigationParameter.Item1 ?? AssetIcon.DefaultAssetIcon.Key;
				trackingIcon.Selected = true;
				iconColour.Colour = !string.IsNullOrEmpty(NavigationParameter.Item2)
										? NavigationParameter.Item2
										: AssetIcon.DefaultAssetIconColour.Key;
				iconColour.Selected = true;

				SelectIcon(trackingIcon);
				SelectIconColour(iconColour);

				// Cleared after both selections so the screen opens clean; HasAssetIconChanged and
				// SelectionChanged stay true from those calls.
				IsDirty = false;
				IsLoading = false;
			}
			catch (Exception ex)
			{
				IsLoading = false;
				ErrorHandler.HandleError(ex, true);
			}
			return base.Initialize();
		}

		/// <summary>
		/// Supplies the snapshot used by the dirty-check buttons from CreateAppBarButtons.
		/// </summary>
		public BaseDirtyCheckModel FetchCheckModel()
		{
			return this.CreateCheckModel();
		}
		#endregion
	}
}
