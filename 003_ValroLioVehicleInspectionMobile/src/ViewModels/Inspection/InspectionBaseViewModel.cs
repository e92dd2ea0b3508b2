/*
 * Provides the services and state shared by the inspection pages: injected services, bindable
 * header and description text, a back command, and saving of the current inspection.
 * InitializeAsync loads the current inspection through the inspection service.
 * SaveCurrentInspection writes it to preferences under the key "CurrentInspection", because nameof
 * takes the last member name.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using System.Threading.Tasks;
using System.Windows.Input;
using ValroLio.Mobile.Authentication.Extensions;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;
public partial class InspectionBaseViewModel : ViewModelBase
{
    #region Fields
    protected readonly IAssetSelectionService _assetSelectionService;
    protected readonly IInspectionService _inspectionService;
    protected readonly ILanguageService _languageService;
    protected readonly INavigationService _navigationService;
    protected readonly IPreferences _preferences;

    [ObservableProperty]
    private string _headerText;

    [ObservableProperty]
    private string _descriptionText;

    /// <summary>
    /// Backing field for BackButtonCommand; it stays null until that property is first read.
    /// </summary>
    protected ICommand _backButtonCommand;
    #endregion

    #region Constructors & Deconstructors
    public InspectionBaseViewModel(
        IAssetSelectionService assetService,
        ILanguageService languageService,
        IInspectionService inspectionService,
        INavigationService navigationService,
        IPreferences preferences)
    {
        _assetSelectionService = assetService;
        _languageService = languageService;
        _inspectionService = inspectionService;
        _navigationService = navigationService;
        _preferences = preferences;
    }
    #endregion

    #region Properties & Events

    /// <summary>
    /// Built on first access and reused after that. It calls the virtual NavigateBack, so a
    /// subclass override, such as one that records a route first, also runs from this button.
    /// </summary>
    public ICommand BackButtonCommand
    {
        get
        {
            return _backButtonCommand ?? (_backButtonCommand = new Command(async () => await NavigateBack()));
        }
    }

    #endregion

    #region Methods
    public override async Task InitializeAsync()
    {
        _inspectionService.LoadCurrentInspection();
        // Awaits an already completed task, so the method finishes synchronously after the load.
        await Task.CompletedTask;
    }

    public virtual async Task NavigateBack()
    {
        await _navigationService.PopAsync();
    }

    public virtual void SaveCurrentInspection()
    {
        // Stores the whole inspection object, not single readings, so each save replaces the
        // previous stored copy.
        _preferences.SetLocalStorage(nameof(_inspectionService.CurrentInspection), _inspectionService.CurrentInspection);
    }
    #endregion
}
