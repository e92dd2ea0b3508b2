/*
 * Extends the default support form for this app. OnSubmit fills AdditionalInfo with the app name,
 * the selected vehicle id and the comma-joined trailer ids. It also attaches the inspection JSON
 * stored in preferences under "CurrentInspection" when one is present. Nothing here awaits, so it
 * returns a completed task.
 */
using System.Text;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Logging.Models;
using ValroLio.Mobile.Logging.Services.SalesForce;
using ValroLio.Mobile.MainMenu.ViewModels;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Support;

/// <summary>
/// The support ticket of this app: adds the app name and the selected assets to the message, and
/// the unsubmitted inspection (if any) as an attachment.
/// </summary>
public class LogSupportViewModel : DefaultLogSupportViewModel
{
    private readonly IAppInfoService _appInfoService;
    private readonly IAssetSelectionService _assetSelectionService;
    private readonly IPreferences _preferences;

    public LogSupportViewModel(INavigationService navigationService, IMediaPicker mediaPicker, ISalesForceLoggingService loggingService,
        IPopupService popupService, ILanguageService languageService, IUserAccountInfo userAccountInfo, ILogger<DefaultLogSupportViewModel> logger,
        IAppInfoService appInfoService, IAssetSelectionService assetSelectionService, IPreferences preferences)
        : base(navigationService, mediaPicker, loggingService, popupService, languageService, userAccountInfo, logger)
    {
        _appInfoService = appInfoService;
        _assetSelectionService = assetSelectionService;
        _preferences = preferences;
    }

    protected override Task OnSubmit()
    {
        // AdditionalInfo is assigned, not appended to, so submitting again rewrites the block. The
        // leading blank line sets it off from what comes before it. Trailers T1 and T2 give
        // "Trailers: T1,T2", and no trailers give "Trailers: " with nothing after it.
        AdditionalInfo = $"\n\nApp: {_appInfoService.AppName}\nVehicle: {_assetSelectionService.GetSelectedVehicleId()}\nTrailers: {string.Join(",", _assetSelectionService.GetSelectedTrailers())}";

        // A null or empty value means no inspection is stored, and then nothing is attached.
        var inspection = _preferences.Get<string>("CurrentInspection", null);
        if (!string.IsNullOrEmpty(inspection))
        {
            // The stored string is sent as its UTF-8 bytes under the file name
            // CurrentInspection.json, added to any attachments already in the list.
            AdditionalAttachments.Add(new AttachmentModel("CurrentInspection.json", Encoding.UTF8.GetBytes(inspection)));
        }

        return Task.CompletedTask;
    }
}
