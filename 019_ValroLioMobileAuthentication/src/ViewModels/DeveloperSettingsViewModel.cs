/*
 * Backs a developer settings screen where the user picks a configuration environment and a display
 * language, saves both, and shares diagnostic logs. InitializeAsync loads the environment list
 * from the config manager and builds the language choice list from the language service. The
 * selection commands only change SelectedEnvironment and SelectedLanguage; nothing is applied
 * until SaveSettingsCommand switches the environment, maps the chosen display name to a language
 * code and navigates back with Reload set to true. Two log-sharing commands zip the log files: one
 * uploads the archive and shares the returned object path as text, the other hands the zip itself
 * to the platform share sheet.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using ValroLio.Config.Interfaces;
using ValroLio.Core.Configuration;
using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.Mobile.Languaging.Models;
using ValroLio.Mobile.Logging.Services.S3;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Mopups.Services;
using ValroLio.Mobile.Languaging.Services;
using System.Diagnostics.CodeAnalysis;

namespace ValroLio.Mobile.Authentication.ViewModels;

public partial class DeveloperSettingsViewModel : ViewModelBase
{
    private readonly AppOptions _appOptions;
    private readonly IConfigManager _configManager;
    private readonly INavigationService _navigation;
    private readonly IPopupService _popupService;
    private readonly ILanguageService _languageService;
    private readonly IS3LoggingService _loggingService;
    private readonly ILogger<DeveloperSettingsViewModel> _logger;
    /// <summary>
    /// Filled by LoadUserLanguageInfo and read by SetUserSelectedLanguage to turn a display name
    /// back into a language code, so saving before initialization has run leaves it null.
    /// </summary>
    private List<Language>? _supportedLanguages;
    /// <summary>
    /// Display names offered by ChangeLanguage: the current language first, then the phone-setting
    /// option, then Pig Latin, then every other supported language.
    /// </summary>
    private List<string>? _selectedtableLanguages;

    [ObservableProperty]
    private ObservableCollection<string> _environmentList;

    [ObservableProperty]
    private string _selectedEnvironment;

    [ObservableProperty]
    private string _selectedLanguage;

    public DeveloperSettingsViewModel(IConfigManager configManager, INavigationService navigation,
        IPopupService popupService, ILanguageService languageService, IS3LoggingService loggingService,
        IOptions<AppOptions> appOptions, ILogger<DeveloperSettingsViewModel> logger)
    {
        _configManager = configManager;
        _navigation = navigation;
        _popupService = popupService;
        _languageService = languageService;
        _loggingService = loggingService;
        _appOptions = appOptions.Value;
        _logger = logger;

        // Seeded from the config manager so that LoadEnvironmentList can find the current
        // environment again in the fetched list.
        SelectedEnvironment = configManager.Environment;

        EnvironmentList = [];

        // Close, environment selection and language change return early while any popup is on the
        // Mopups stack, so repeated taps cannot stack a second dialog or navigate away from under
        // one.
        CloseCommand = new Command(async () => await CloseHandlerAsync());
        EnvironmentSelectionCommand = new AsyncRelayCommand(EnvironmentSelectionHandlerAsync);
        SaveSettingsCommand = new AsyncRelayCommand(SaveSettingsHandlerAsync);
        ChangeLanguageCommand = new AsyncRelayCommand(ChangeLanguage);
    }

    public ICommand CloseCommand { get; }
    public IAsyncRelayCommand EnvironmentSelectionCommand { get; }
    public IAsyncRelayCommand ChangeLanguageCommand { get; }
    public IAsyncRelayCommand SaveSettingsCommand { get; }

    /// <summary>
    /// Only these two environment names enable log sharing, so the share option is hidden in any
    /// other environment.
    /// </summary>
    public bool ShowShareLogs => SelectedEnvironment is "INT" or "UAT";

    /// <summary>
    /// Order matters: the environment list must exist before the language info is loaded, and
    /// IsBusy stays true across both awaits.
    /// </summary>
    public override async Task InitializeAsync()
    {
        IsBusy = true;
        await LoadEnvironmentList();
        await LoadUserLanguageInfo();
        IsBusy = false;
    }

    private async Task CloseHandlerAsync()
    {
        if (MopupService.Instance.PopupStack.Any())
            return;

        // Reload false tells the previous page nothing changed, unlike the true passed after
        // saving.
        await _navigation.GoToAsync("..", new Dictionary<string, object> { { "Reload", false } });
    }

    private async Task EnvironmentSelectionHandlerAsync()
    {
        if (MopupService.Instance.PopupStack.Any())
            return;

        var result = await _popupService.SingleSelect(_languageService.Translate("Select environment"), EnvironmentList?.ToList(),
            SelectedEnvironment, _languageService.Translate("Cancel"),
            isSearchBarEnabled: true);

        // A cancelled or empty result keeps the current environment; otherwise the matching entry
        // from the list becomes the selection.
        if (!string.IsNullOrEmpty(result))
            SelectedEnvironment = EnvironmentList.FirstOrDefault(c => c == result);
    }

    private async Task LoadEnvironmentList()
    {
        var environmentsArray = await _configManager.GetAvailableEnvironmentsAsync();
        EnvironmentList = new ObservableCollection<string>(environmentsArray);
        // First throws if the current environment is not among the names returned, so the
        // configured environment must appear in the available list.
        SelectedEnvironment = EnvironmentList.First(env => env == SelectedEnvironment);
    }

    private async Task LoadUserLanguageInfo()
    {
        var supportedLanguages = await _languageService.GetSupportedLanguages();
        _supportedLanguages = new List<Language>(supportedLanguages);
        // Resolves the display name from the current code, with the Pig Latin code mapped by hand
        // because it is not among the supported languages, and falls back to English when the code
        // has no match.
        var selectedLanguageCode = _languageService.GetCurrentLanguage(supportedLanguages);

        var selectedLanguage = selectedLanguageCode != "PigLatin"
               ? _supportedLanguages.Where(x => x.Code == selectedLanguageCode).Select(x => x.DisplayName).FirstOrDefault()
               : "Pig Latin";
        SelectedLanguage = string.IsNullOrEmpty(selectedLanguage) ? "English" : selectedLanguage;

        // The phone-setting entry is translated here, and SetUserSelectedLanguage compares against
        // the same translated string, so both must use the same key.
        _selectedtableLanguages = [SelectedLanguage, _languageService.Translate("Use phone language setting"), "Pig Latin"];

        foreach (var language in _supportedLanguages)
        {
            // Skipping the current name keeps it from appearing twice, since it is already first
            // in the list.
            if (language.DisplayName != SelectedLanguage)
                _selectedtableLanguages.Add(language.DisplayName);
        }
    }

    private async Task SaveSettingsHandlerAsync()
    {
        // Environment is switched before the language, and the toast is shown before navigating
        // back so it is not lost with the page.
        await _configManager.ChangeEnvironmentAsync(SelectedEnvironment);
        await SetUserSelectedLanguage(SelectedLanguage);
        await _popupService.Toast(_languageService.Translate("Developer settings saved"), ToastDuration.Long);

        await _navigation.GoToAsync("..", new Dictionary<string, object> { { "Reload", true } });
    }

    private async Task ChangeLanguage()
    {
        if (MopupService.Instance.PopupStack.Any())
            return;

        var result = await _popupService.SingleSelect(_languageService.Translate("Language"), _selectedtableLanguages, SelectedLanguage,
            _languageService.Translate("Back"), isSearchBarEnabled: true);

        // A null result (cancel) keeps the previous choice; the value is only stored here and
        // applied on save.
        if (result != null)
            SelectedLanguage = result;
    }

    /// <summary>
    /// Maps a display name to a language code, defaulting to en_GB and English when nothing
    /// matches, applies it, and refreshes the choice list.
    /// </summary>
    private async Task SetUserSelectedLanguage(string? result)
    {
        const string defaultCode = "en_GB";
        const string defaultLanguage = "English";
        string selectedLanguageCode = defaultCode;
        string selectedLanguageName = defaultLanguage;

        if (result == _languageService.Translate("Use phone language setting"))
        {
            // Tries the full culture name first: a culture of en-GB becomes en_gb and matches a
            // code of en_GB case-insensitively; failing that, the two-letter name such as en is
            // compared with the lowercased code.
            var lang = _supportedLanguages.Where(x => x.Code.ToLower() == CultureInfo.CurrentCulture.Name.Replace("-", "_").ToLower()).FirstOrDefault();
            if (lang ==  null)
                lang = _supportedLanguages.Where(x => x.Code.ToLower() == CultureInfo.CurrentCulture.TwoLetterISOLanguageName).FirstOrDefault();

            if (lang !=  null)
            {
                selectedLanguageCode = lang.Code;
                selectedLanguageName = lang.DisplayName;
            }
        }
        else if (result == "Pig Latin")
        {
            selectedLanguageCode = "PigLatin";
            selectedLanguageName = "Pig Latin";
        }
        else
        {
            // Ordinary names are matched on DisplayName, so a name missing from the supported list
            // falls through to English.
            var lang = _supportedLanguages.Where(x => x.DisplayName == result).FirstOrDefault();
            if (lang != null)
            {
                selectedLanguageCode = lang.Code;
                selectedLanguageName = lang.DisplayName;
            }
        }

        SelectedLanguage = selectedLanguageName;

        // If applying the chosen code throws, the language is reset to English; the fallback call
        // itself is not wrapped, so a failure there propagates to the save command.
        try
        {
            await _languageService.SetLanguage(selectedLanguageCode);
        }
        catch
        {
            SelectedLanguage = defaultLanguage;
            await _languageService.SetLanguage(defaultCode);
        }

        _ = LoadUserLanguageInfo();// refresh the selectedLanguage after it is processed
    }

    [RelayCommand]
    private async Task ShareLogs()
    {
        // Nothing happens unless the user explicitly accepts the consent dialog.
        if (await _popupService.Confirmation(_languageService.Translate("By clicking Confirm, you give Tellarel permission to collect diagnostic and performance data related to your account and application to assist in solving your reported issue."), 
            _languageService.Translate("Sharing logs"), _languageService.Translate("Confirm"),
            _languageService.Translate("Cancel"), true) != ConfirmationResult.Accept)
            return;
        try
        {
            IsBusy = true;

            // Without temporary credentials, or with no log files, the command ends quietly with
            // no upload and no message.
            TempCredentialsDto? tempCredentials = await _loggingService.GetTempCredentials();
            if (tempCredentials != null)
            {
                var logFiles = _loggingService.GetLogFiles();
                if (logFiles.Any())
                {
                    // The name carries a 14-digit UTC timestamp from year down to seconds, so
                    // archives created in different seconds get distinct names.
                    var zipFileName = "Logs-" + DateTime.UtcNow.ToString("yyyyMMddHHmmss") + ".zip";
                    var zipFilePath = _loggingService.CreateZipArchive(logFiles, zipFileName);
                    // The text is shared only when the upload returns a non-empty object path.
                    var objectPath = await _loggingService.UploadLogFiles(tempCredentials, zipFilePath);
                    if (!string.IsNullOrEmpty(objectPath))
                    {
                        await Share.RequestAsync("The following logfile has been uploaded to S3: " + objectPath, "Tellarel Logs");
                    }
                }
            }

            IsBusy = false;
        }
        catch (Exception exception)
        {
            // Any failure in fetching credentials, zipping, uploading or sharing lands here;
            // IsBusy is cleared before the alert so the busy indicator does not stay up behind it.
            _logger.LogError("Share Logs Error - {message} - {stackTrace}", exception.Message, exception.StackTrace);
            IsBusy = false;
            await _popupService.Alert(
                _languageService.Translate("We are unable to process your request. Please check your connection and try again."),
                "", "", "Close");
        }
    }

    [RelayCommand]
    private async Task ShareLogsBackup()
    {
        if (await _popupService.Confirmation(_languageService.Translate("By clicking Confirm, you give Tellarel permission to collect diagnostic and performance data related to your account and application to assist in solving your reported issue."), 
            _languageService.Translate("Sharing logs"), _languageService.Translate("Confirm"),
            _languageService.Translate("Cancel"), true) != ConfirmationResult.Accept)
            return;

        try
        {
            IsBusy = true;
            // Same consent and zip steps as ShareLogs, but with no credentials or upload: the
            // local zip file goes straight to the share sheet.
            var logFiles = _loggingService.GetLogFiles();
            if (logFiles.Any())
            {
                var zipFileName = "Logs-" + DateTime.UtcNow.ToString("yyyyMMddHHmmss") + ".zip";
                var zipFilePath = _loggingService.CreateZipArchive(logFiles, zipFileName);
                await ShareFileAsync(zipFilePath);
            }

            IsBusy = false;
        }
        catch (Exception exception)
        {
            _logger.LogError("Share Logs Error - {message} - {stackTrace}", exception.Message, exception.StackTrace);
            IsBusy = false;
            await _popupService.Alert(
                _languageService.Translate("We are unable to process your request. Please check your connection and try again."),
                "", "", "Close");
        }
    }

    private async Task ShareFileAsync(string? fileName)
    {
        // An empty or null path from CreateZipArchive skips sharing without an error.
        if (string.IsNullOrEmpty(fileName))
            return;

        var request = new ShareFileRequest
        {
            Title = "Tellarel Logs",
            File = new ShareFile(fileName)
        };
        // NOTE: Even with UI complete (popup closed), there can still be a slight delay until the share request popup appears.
        // Adding a small delay here to smooth out the user experience.
        await Task.Delay(300);
        await Share.RequestAsync(request);
    }
}
