/*
 * Represents one entry of the overflow menu: which MenuItem it is, its icon, an optional
 * navigation target and its child entries. Title is computed from MenuItem through the language
 * resolver, so a Title change is raised whenever MenuItem is set and whenever RefreshTitle is
 * called. A click runs ItemSelectedCommand, which vibrates and then does one of three things: it
 * opens selections, does nothing for entries with children, or navigates to NavigateTo.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Core.ViewModels.Selections;
using TalsaTix.Fleet.Language;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using System.Windows.Input;
using TalsaTix.Fleet.Common.Enums;

namespace TalsaTix.Fleet.Core.ViewModels.Menu
{
    public class OverflowMenuItemViewModel : BaseViewModel
    {
        public OverflowMenuItemViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
        }

        public MenuItemType ItemType { get; set; }

        private MenuItem _menuItem;
        public MenuItem MenuItem
        {
            get => _menuItem;                
            set
            {
                _menuItem = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Lets callers re-raise Title without changing MenuItem, so a binding reads the localized
        /// text again.
        /// </summary>
        public void RefreshTitle()
        {
            RaisePropertyChanged(() => Title);
        }

        public string Title 
        {
            get
            {
                switch(MenuItem)
                {
                    case MenuItem.Selections:
                        return LanguageResolver.Selections;
                    case MenuItem.Manage:
                        return LanguageResolver.Manage;
                    case MenuItem.Alerts:
                        return LanguageResolver.EventNotifications;
                    case MenuItem.Settings:
                        return LanguageResolver.Settings;
                    case MenuItem.Logout:
                        return LanguageResolver.Logout;                        
                    case MenuItem.Dashboard:
                        return LanguageResolver.Dashboard;
                    default:
                        // Any value without a case shows an empty title.
                        return "";
                }
            }
        }

        public string IconName { get; set; }

        private List<OverflowMenuItemViewModel> _subMenuItems = new List<OverflowMenuItemViewModel>();
        /// <summary>
        /// Only a getter is exposed; callers add children to this list, which is created along with
        /// the item.
        /// </summary>
        public List<OverflowMenuItemViewModel> SubMenuItems { get => _subMenuItems; }

        public IMvxViewModel NavigateTo { get; set; }

        /// <summary>
        /// MvxAsyncCommand to handle the item being clicked based
        /// Added to prevent double clicks: https://github.com/MvvmCross/MvvmCross-Tutorials/issues/18
        /// </summary>  
        private MvxAsyncCommand _itemSelectedCommand;
        /// <summary>
        /// Created on first access and reused, so every binding shares one command instance.
        /// </summary>
        public ICommand ItemSelectedCommand => _itemSelectedCommand = _itemSelectedCommand ?? new MvxAsyncCommand(DoItemSelectedAsync);

        private Task DoItemSelectedAsync()
        {
            UserInteraction.Vibrate();
            // Selections is checked before children and ignores NavigateTo, always opening
            // SelectionsViewModel with ViewModelState.Init.
            if (MenuItem == MenuItem.Selections)
            {
                return NavigationService.Navigate<SelectionsViewModel, ViewModelState>(ViewModelState.Init        );
            }

            // Entries with children complete without navigating; for example, the Manage entry,
            // which holds Alerts, stops here.
            if (SubMenuItems != null && SubMenuItems.Count > 0)
            {
                return Task.CompletedTask;
            }

            return NavigationService.Navigate(NavigateTo);
        }       
    }
}
