/*
 * Builds the standard app bar buttons for view models: a back button, a profile button and the
 * back/save pair used by screens with unsaved-change checks. It also finds existing buttons in a
 * view model's AppBarButtons and updates them in place. Switching between the plain and
 * dirty-check types changes only Type, which raises a change notification, so the view can restyle
 * without rebuilding the list. ToTag turns a button's position and ordinal into one integer.
 */
using System.Linq;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Common
{
    public static class AppBarButtonViewModelExtensions
    {
        public static AppBarButtonViewModel CreateBackButton(this ITalsatixViewModel viewModel)
        {
            // Takes the first slot on the left. With no permission id, the button is visible by
            // default.
            return AppBarButtonViewModel.Create(1, AppBarButtonType.Back, AppBarButtonPosition.Left, LanguageResolver.Back, viewModel.CloseCommand);
        }

        public static MvxObservableCollection<AppBarButtonViewModel> CreateBackButtonOnlyList(this ITalsatixViewModel viewModel)
        {
            var list = new MvxObservableCollection<AppBarButtonViewModel>();
            list.Add(CreateBackButton(viewModel));
            return list;
        }

        public static AppBarButtonViewModel CreateProfile(this ITalsatixViewModel viewModel, bool hasBackButton = false)
        {
            // Moves to the second left slot when a back button already holds slot 1. Passing a
            // permission id leaves default visibility to IsVisible's permission fallback.
            return AppBarButtonViewModel.Create(hasBackButton ? 2 : 1, AppBarButtonType.Profile, AppBarButtonPosition.Left,
                LanguageResolver.Profile, viewModel.NavigateToSettingsCommand, null,
                CorePermissions.CAN_READ_PERSONAL_PROFILE_PIC.Id
                );
        }

        public static MvxObservableCollection<AppBarButtonViewModel> CreateDirtyCheckButtons(this IDirtyCheckViewModel viewModel)
        {
            var list = new MvxObservableCollection<AppBarButtonViewModel>();
            // Both buttons use ordinal 1 because they sit on opposite sides, so their tags still
            // differ by position.
            list.Add(AppBarButtonViewModel.Create(1, AppBarButtonType.Back, AppBarButtonPosition.Left, LanguageResolver.Back, viewModel.ConfirmLoseChangesCommand));
            list.Add(AppBarButtonViewModel.Create(1, AppBarButtonType.Save, AppBarButtonPosition.Right, LanguageResolver.Save, viewModel.SaveCommand));
            return list;
        }
        
        public static void UpdateAppBarButtonsDirtyState(this IDirtyCheckViewModel viewModel, bool isDirty)
        {
            // The matches cover both the plain and dirty-check types, so repeated calls keep
            // working after a swap. SingleOrDefault returns null when nothing matches and throws
            // if a side holds more than one match.
            var backButton = viewModel.AppBarButtons.SingleOrDefault(x => x.Position == AppBarButtonPosition.Left && (x.Type == AppBarButtonType.Back || x.Type == AppBarButtonType.DirtyCheckBack));
            var saveButton = viewModel.AppBarButtons.SingleOrDefault(x => x.Position == AppBarButtonPosition.Right && (x.Type == AppBarButtonType.DirtyCheckSave || x.Type == AppBarButtonType.Save));

            if (backButton != null)
                backButton.Type = isDirty ? AppBarButtonType.DirtyCheckBack : AppBarButtonType.Back;

            if (saveButton != null)
                saveButton.Type = isDirty ? AppBarButtonType.DirtyCheckSave : AppBarButtonType.Save;
        }

        public static void UpdateBackButtonVisibility(this ITalsatixViewModel viewModel, bool visible)
        {
            var backButton = viewModel.AppBarButtons.SingleOrDefault(x => x.Position == AppBarButtonPosition.Left && (x.Type == AppBarButtonType.Back || x.Type == AppBarButtonType.DirtyCheckBack));

            // An explicit value replaces the permission fallback, but CanShow false still hides
            // the button.
            if (backButton != null)
                backButton.IsVisible = visible;
        }

        public static int ToTag(this AppBarButtonViewModel appBarButtonViewModel)
        {
            // Joins the digits of the position's integer value and the ordinal, then parses the
            // result. For example, a position value of 1 and ordinal 2 gives "12", which becomes
            // 12.
            return int.Parse($"{(int)appBarButtonViewModel.Position}{appBarButtonViewModel.Ordinal}");
        }
    }
}
