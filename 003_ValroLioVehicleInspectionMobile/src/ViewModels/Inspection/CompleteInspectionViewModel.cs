/*
 * Holds the last step of an inspection, where the user enters the odometer, engine hour meter and
 * hubodometer readings that the current inspection type asks for, and then goes on to the summary
 * page. SetupValidation builds one validated field per reading, starting from the values already
 * on the current inspection. Each field's callback writes the reading back to the inspection,
 * saves it to preferences and re-evaluates the Submit command. CanExecuteSubmit checks only the
 * fields that are shown. InitializeAsync decides which fields are shown and fills in the header
 * texts.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.Validation;
using ValroLio.Mobile.Core.Validation.Rules;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using System;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

public partial class CompleteInspectionViewModel : InspectionBaseViewModel
{
    #region Fields

    [ObservableProperty]
    private bool _showOdometer;

    [ObservableProperty]
    private bool _showHourmeter;

    [ObservableProperty]
    private bool _showHubodometer;

    [ObservableProperty]
    private ValidatableObject<string> _odoMeter;

    [ObservableProperty]
    private ValidatableObject<string> _hourMeter;

    [ObservableProperty]
    private ValidatableObject<string> _hubodoMeter;

    #endregion

    #region Constructors & Deconstructors

    public CompleteInspectionViewModel
        (IAssetSelectionService assetService,
        ILanguageService languageService,
        IInspectionService inspectionService,
        INavigationService navigationService,
        IPreferences preferences)
        : base(assetService, languageService, inspectionService, navigationService, preferences)
    {
        SetupValidation();
    }

    #endregion

    #region Properties & Events

    /// <summary>
    /// Validates each shown field so its error state is up to date, then ANDs their IsValid flags.
    /// Hidden fields are ignored, so with no reading required the result is true.
    /// </summary>
    public bool CanExecuteSubmit
    {
        get
        {
            if (ShowOdometer) OdoMeter.Validate();
            if (ShowHourmeter) HourMeter.Validate();
            if (ShowHubodometer) HubodoMeter.Validate();
            bool isFormValid = true;
            if (ShowOdometer)
                isFormValid = OdoMeter.IsValid;

            if (isFormValid && ShowHourmeter)
                isFormValid = HourMeter.IsValid;

            if (isFormValid && ShowHubodometer)
                isFormValid = HubodoMeter.IsValid;

            return isFormValid;
        }
    }

    #endregion

    #region Methods

    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();

        GetSelectedVehicleAndInspectionType();
    }

    /// <summary>
    /// Records "InspectionPage" as the stored route before popping, so the saved route matches the
    /// page the user returns to.
    /// </summary>
    public override async Task NavigateBack()
    {
        _preferences.SetLocalStorage("CurrentInspectionPageRoute", "InspectionPage");
        await base.NavigateBack();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Blank or unparsable input leaves the stored km reading unchanged, but the inspection is
    /// still saved. Input is taken in the user's distance unit and stored in km.
    /// </summary>
    private void OdoMeterChanged(ValidatableObject<string> value)
    {
        string odo = value?.Value?.NormalizeToDecimal();
        if (!string.IsNullOrWhiteSpace(odo))
        {
            var odoReading = odo.ToDecimal().FromUserDistanceToKm();
            _inspectionService.CurrentInspection.OdoReadingKm = odoReading.ToDouble().ToNullable();
        }
        SaveCurrentInspection();
    }

    /// <summary>
    /// Engine hours have no unit conversion, unlike the two distance readings.
    /// </summary>
    private void HourMeterChanged(ValidatableObject<string> value)
    {
        string hour = value?.Value?.NormalizeToDecimal();
        if (!string.IsNullOrWhiteSpace(hour))
        {
            _inspectionService.CurrentInspection.EngineHoursReading = hour.ToDouble().ToNullable();
        }
        SaveCurrentInspection();
    }

    private void HubodoMeterChanged(ValidatableObject<string> value)
    {
        string hubodo = value?.Value?.NormalizeToDecimal();
        if (!string.IsNullOrWhiteSpace(hubodo))
        {
            var hubodoReading = hubodo.ToDecimal().FromUserDistanceToKm();
            _inspectionService.CurrentInspection.HuboReadingKm = hubodoReading.ToDouble().ToNullable();
        }
        SaveCurrentInspection();
    }

    /// <summary>
    /// Enabled only while CanExecuteSubmit holds; the field callbacks and
    /// GetSelectedVehicleAndInspectionType call NotifyCanExecuteChanged to refresh it.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanExecuteSubmit))]
    private void Submit()
    {
        NavigateForward();
    }

    /// <summary>
    /// Saves before recording the route and navigating, so the summary page reads the latest
    /// readings.
    /// </summary>
    private async Task NavigateForward()
    {
        SaveCurrentInspection();
        _preferences.SetLocalStorage("CurrentInspectionPageRoute", "SummaryInspectionPage");
        await _navigationService.GoToAsync("SummaryInspectionPage");
    }

    private void GetSelectedVehicleAndInspectionType()
    {
        ShowOdometer = _inspectionService.CurrentInspectionType.MustTakeOdometerReading;
        ShowHourmeter = _inspectionService.CurrentInspectionType.MustTakeHourMeterReading;
        ShowHubodometer = _inspectionService.CurrentInspectionType.MustTakeHubometerReading;
        // CanExecuteSubmit depends on the Show flags just set, so the command must be re-evaluated
        // here.
        SubmitCommand.NotifyCanExecuteChanged();
        AssetModel selectedVehicle = _inspectionService.CurrentInspectionAsset;
        // With description "Truck" and registration "ABC123" the header is "Truck - ABC123"; a
        // null or empty registration gives just "Truck".
        var description = string.IsNullOrEmpty(selectedVehicle.RegistrationNumber) ? selectedVehicle.Description : $"{selectedVehicle.Description} - {selectedVehicle.RegistrationNumber}";

        HeaderText = description;
        // A null inspection type or description falls back to translating an empty string.
        DescriptionText = _languageService.Translate(_inspectionService.CurrentInspectionType?.Description ?? string.Empty);
    }

    private void SetupValidation()
    {
        // One translated message is shared by the min and max validators of all three fields.
        string ValidationMessage = _languageService.Translate("This field must be between 0 and 100 000 000");
        // The callback saves the reading and refreshes Submit; the field refers to itself through
        // the OdoMeter property.
        OdoMeter = new ValidatableObject<string>(() =>
        {
            OdoMeterChanged(OdoMeter);
            SubmitCommand.NotifyCanExecuteChanged();

        }, false)
        {
            // The stored value is in km and is converted back to the user's unit before being
            // shown.
            Value = ((decimal?)_inspectionService.CurrentInspection.OdoReadingKm)?.ToUserOdometer().ToString()
        };

        // Required carries an empty message, so only the range validators show text to the user.
        OdoMeter.AddValidator(new RequiredValidation<string>
        {
            ValidationMessage = string.Empty
        });
        // Accepts values from 1 up to 100000000 inclusive of the limits as set by these two
        // validators.
        OdoMeter.AddValidator(new MinValueValidation<string>(1)
        {
            ValidationMessage = ValidationMessage
        });
        OdoMeter.AddValidator(new MaxValueValidation<string>(100000000)
        {
            ValidationMessage = ValidationMessage
        });

        HourMeter = new ValidatableObject<string>(() =>
        {
            HourMeterChanged(HourMeter);
            SubmitCommand.NotifyCanExecuteChanged();

        }, false)
        {
            // Hours are shown as stored, with no conversion back to a user unit.
            Value = _inspectionService.CurrentInspection.EngineHoursReading?.ToString()
        };
        HourMeter.AddValidator(new RequiredValidation<string>
        {
            ValidationMessage = string.Empty
        });
        HourMeter.AddValidator(new MinValueValidation<string>(1)
        {
            ValidationMessage = ValidationMessage
        });
        HourMeter.AddValidator(new MaxValueValidation<string>(100000000)
        {
            ValidationMessage = ValidationMessage
        });


        HubodoMeter = new ValidatableObject<string>(() =>
        {
            HubodoMeterChanged(HubodoMeter);
            SubmitCommand.NotifyCanExecuteChanged();

        }, false)
        {
            // Like the odometer, the stored km value is converted to the user's unit for display.
            Value = ((decimal?)_inspectionService.CurrentInspection.HuboReadingKm)?.ToUserOdometer().ToString()
        };
        HubodoMeter.AddValidator(new RequiredValidation<string>
        {
            ValidationMessage = string.Empty
        });
        HubodoMeter.AddValidator(new MinValueValidation<string>(1)
        {
            ValidationMessage = ValidationMessage
        });
        HubodoMeter.AddValidator(new MaxValueValidation<string>(100000000)
        {
            ValidationMessage = ValidationMessage
        });
    }

    #endregion
}
