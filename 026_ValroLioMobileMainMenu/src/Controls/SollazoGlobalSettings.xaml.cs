/*
 * Shows the user's stored unit-of-measure choice and lets them change it through a popup
 * single-select list. The constructor gets its services from the service locator. If the popup,
 * language or units service is missing, it shows an alert (only when the popup service exists) and
 * skips loading settings. Otherwise SetUserSettingsInfo reads the saved unit and maps each unit
 * key to its translated label. The command shows those labels, maps the picked label back to its
 * key, saves the key, confirms with an alert and logs the choice.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls.Xaml;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using System.Windows.Input;

namespace ValroLio.Mobile.MainMenu.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SollazoGlobalSettings : ContentView
{
    private readonly IPopupService _popupService;
    private readonly ILanguageService _languageService;
    private readonly IUnitsOfMeasureService _unitsOfMeasureService;
    private readonly ILogger<SollazoGlobalSettings> _logger;

    /// <summary>
    /// Creates the global settings view
    /// </summary>
    public SollazoGlobalSettings()
	{
		InitializeComponent();

        _popupService = ServiceLocator.Get<IPopupService>();
        _languageService = ServiceLocator.Get<ILanguageService>();
        _unitsOfMeasureService = ServiceLocator.Get<IUnitsOfMeasureService>();
        _logger = ServiceLocator.Get<ILogger<SollazoGlobalSettings>>();

        // The logger is not part of this check; only these three services stop settings from
        // loading.
        if (_popupService is null || _languageService is null || _unitsOfMeasureService is null)
        {
            _popupService?.Alert(
                $"Your application does not implement one or more services needed for the organisation selector control. Please contact your system administrator",
                "",
                "",
                $"Close");

            return;
        }

        // Runs only after all three services resolved, since it reads both the units and language
        // services.
        SetUserSettingsInfo();
    }

    /// <summary>
    /// Checks if is busy
    /// </summary>

    public bool IsBusy
    {
        get { return (bool)GetValue(IsBusyProperty); }
        set { SetValue(IsBusyProperty, value); }
    }

    /// <summary>
    /// Defaults to false and binds one-way.
    /// </summary>
    public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(
        propertyName: nameof(IsBusy),
        returnType: typeof(bool),
        declaringType: typeof(SollazoGlobalSettings),
        defaultValue: false,
        defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// User measurements button returning user selected measurements
    /// </summary>
    public string UserMeasurementUnits
    {
        get
        {
            return _userMeasurementUnits;
        }

        set
        {
            _userMeasurementUnits = value;
            // Raises change notification so bound text updates after a new pick or the initial
            // load.
            OnPropertyChanged(nameof(UserMeasurementUnits));
        }
    }

    private ICommand? _userMeasurementsCommand;
    private Dictionary<string, string> _measurementOptions;
    private string _userMeasurementUnits;

    /// <summary>
    /// User measurements button returning user selected measurements
    /// </summary>
    public ICommand UserMeasurementsCommand
    {
        get
        {
            // Created on first access and cached, so every read returns the same command.
            return _userMeasurementsCommand ??= new Command(async () => await ExecuteUserMeasurementsCommand());
        }
    }

    private async Task ExecuteUserMeasurementsCommand()
    {
        // Options are translated labels, so the current key is translated too for it to match one
        // of them.
        var valueResult = await _popupService.SingleSelect(
            _languageService.Translate("Measurement units"),
            _measurementOptions.Values.ToList(),
            _languageService.Translate(UserMeasurementUnits),
            _languageService.Translate("Back"),
            "",
            true);

        // An empty or whitespace result counts as a cancel, and nothing is saved or logged.
        if (string.IsNullOrWhiteSpace(valueResult)) return;

        // Reverse lookup from label to key; if two keys share a label the first wins, and with no
        // match the key is null.
        UserMeasurementUnits = _measurementOptions.FirstOrDefault(c => c.Value == valueResult).Key;

        // The untranslated key is stored, not the displayed label.
        _unitsOfMeasureService.Save(UserMeasurementUnits);

        await _popupService.Alert(
            _languageService.Translate("The selected option will apply to all installed Tellarel applications."),
            "",
            "",
            _languageService.Translate("Close"),
            true);

        _logger.LogInformation("Measurement Units: " + UserMeasurementUnits);
    }

    /// <summary>
    /// Get measurement settings from stored preferences and initialise available settings
    /// </summary>
    private void SetUserSettingsInfo()
    {
        UserMeasurementUnits = _unitsOfMeasureService.SelectedUoM;

        _measurementOptions = new Dictionary<string, string>();

        foreach (var item in UnitsOfMeasureService.GetUnitsCollection())
        {
            // Each unit name is the key and its translation the value; a repeated unit name makes
            // Add throw.
            _measurementOptions.Add(item, _languageService.Translate(item));
        }
    }

}
