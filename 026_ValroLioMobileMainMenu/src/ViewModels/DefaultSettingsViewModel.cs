/*
 * Settings screen view model whose back command pops the Shell navigation stack, but only when no
 * popup is open.
 */
using ValroLio.Mobile.Core.ViewModels;
using Mopups.Services;
using System.Windows.Input;

namespace ValroLio.Mobile.MainMenu.ViewModels
{
    public class DefaultSettingsViewModel : ViewModelBase
    {
        private ICommand _backButtonCommand = null!;

        public DefaultSettingsViewModel()
        {
        }

        public ICommand BackButtonCommand
        {
            get => _backButtonCommand ??= new Command(async () => await ExecuteBackButtonCommand());
        }

        private async Task ExecuteBackButtonCommand()
        {
            // While any popup is shown, back does nothing, so the page underneath is not removed.
            if (MopupService.Instance.PopupStack.Any())
            {
                return;
            }

            await Shell.Current.Navigation.PopAsync();
        }
    }
}
