/*
 * Backs an about screen: shows the app version and build, opens the terms of use in the system
 * browser, and pops the current Shell page on back unless a popup is open. Both commands are
 * created on first access and the same instance is returned after that.
 */
using Microsoft.Maui.ApplicationModel;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.Mobile.Controls.Popups.Service;
using System.Windows.Input;
using ValroLio.Mobile.Languaging;

namespace ValroLio.Mobile.MainMenu.ViewModels;

public class DefaultAboutViewModel : ViewModelBase
{
    private readonly IVersionTracking _versionTracking;
    private readonly IBrowser _browser;

    private ICommand _termsOfUseCommand;
    private ICommand _backButtonCommand;
    private readonly string _termsOfUseUrl = "https://compliance.example/products/mobile-application-end-user-license-agreement";

    /// <summary>
    /// The popup service argument is accepted but not stored.
    /// </summary>
    public DefaultAboutViewModel(IPopupService popupService, IVersionTracking versionTracking, IBrowser browser)
    {
        _versionTracking = versionTracking;
        _browser = browser;
    }

    public ICommand TermsOfUseCommand => _termsOfUseCommand ??= new Command(async () => await ExecuteTermsOfUseCommand());

    public ICommand BackButtonCommand => _backButtonCommand ??= new Command(async () => await ExecuteBackButtonCommand());

    /// <summary>
    /// Version comes first and the build follows in parentheses, for example version 2.1 with build
    /// 57 gives "2.1 (57)".
    /// </summary>
    public string AppVersionNumber => _versionTracking.CurrentVersion + " (" + _versionTracking.CurrentBuild + ")";

    private async Task ExecuteTermsOfUseCommand()
    {
        await _browser.OpenAsync(_termsOfUseUrl);
    }

    private async Task ExecuteBackButtonCommand()
    {
        if (Mopups.Services.MopupService.Instance.PopupStack.Any())
        {
            return; // Prevent back navigation when popup is shown
        }

        await Shell.Current.Navigation.PopAsync();
    }
}
