/*
 * Holds the strokes drawn on the signature pad in SignatureLines. On submit it renders them as an
 * SVG document, saves that through the media service, stores the returned path on the current
 * inspection, persists the inspection, sends a SignatureUpdatedMessage and navigates back. Submit
 * is enabled only while some stroke has at least one point. Nothing in this class re-checks that
 * when strokes are added, so the view has to call NotifyCanExecuteSubmit.
 */
using System.Collections.ObjectModel;
using System.Text;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Signature;

/// <summary>
/// The driver's signature for the current inspection: the drawn lines are saved as an SVG file in
/// the app data folder and its path is kept on the inspection (SignaturePath).
/// </summary>
public partial class SignatureViewModel : InspectionBaseViewModel
{
    private readonly IMobileMediaService _mobileMediaService;

    [ObservableProperty] private ObservableCollection<IDrawingLine> _signatureLines = new();

    public SignatureViewModel(IAssetSelectionService assetSelectionService, ILanguageService languageService, IInspectionService inspectionService,
        INavigationService navigationService, IPreferences preferences, IMobileMediaService mobileMediaService)
        : base(assetSelectionService, languageService, inspectionService, navigationService, preferences)
    {
        _mobileMediaService = mobileMediaService;
    }

    /// <summary>
    /// Lets code outside the class ask SubmitCommand to re-run CanSubmit, for example after a
    /// stroke is finished.
    /// </summary>
    public void NotifyCanExecuteSubmit() => SubmitCommand.NotifyCanExecuteChanged();

    /// <summary>
    /// Clears the collection passed as the command parameter, or SignatureLines when none is
    /// passed, then re-checks Submit so the button turns off once the pad is empty.
    /// </summary>
    [RelayCommand]
    private void ClearSignature(ObservableCollection<IDrawingLine> lines)
    {
        (lines ?? SignatureLines).Clear();
        NotifyCanExecuteSubmit();
    }

    /// <summary>
    /// A stroke with zero points does not count, so a pad holding only empty lines still cannot be
    /// submitted.
    /// </summary>
    private bool CanSubmit() => SignatureLines.Any(x => x.Points.Count > 0);

    [RelayCommand(CanExecute = nameof(CanSubmit))]
    private async Task Submit()
    {
        // A fresh GUID in N format (32 hex digits, no hyphens) gives every save its own file name,
        // so an earlier signature file is not overwritten.
        var fileName = $"signature_{Guid.NewGuid():N}.svg";
        var (success, filePath) = await _mobileMediaService.SaveFileAsync(fileName, Encoding.UTF8.GetBytes(ToSvg(SignatureLines)));
        // On a failed save the inspection is left unchanged and the page stays open.
        if (!success)
        {
            return;
        }

        // The path is set before saving so that the stored inspection carries it. The message is
        // sent afterwards, so listeners that read the current inspection see the new path.
        _inspectionService.CurrentInspection.SignaturePath = filePath;
        SaveCurrentInspection();
        WeakReferenceMessenger.Default.Send(new SignatureUpdatedMessage());
        await NavigateBack();
    }

    [RelayCommand]
    private Task Back() => NavigateBack();

    /// <summary>One black polyline per stroke, sized to the drawing.</summary>
    private static string ToSvg(IEnumerable<IDrawingLine> lines)
    {
        var points = lines.SelectMany(x => x.Points).ToList();
        // The size is the largest coordinate rounded up, plus 2 so that the 2-wide stroke at the
        // far edge fits. For example, a greatest X of 140.3 gives a width of 143. DefaultIfEmpty
        // makes an empty drawing give 0 + 2 instead of throwing from Max.
        var width = Math.Ceiling(points.Select(p => p.X).DefaultIfEmpty().Max()) + 2;
        var height = Math.Ceiling(points.Select(p => p.Y).DefaultIfEmpty().Max()) + 2;
        // The invariant culture keeps a dot as the decimal separator whatever the device culture
        // is; the point list below needs the same.
        var svg = new StringBuilder(FormattableString.Invariant(
            $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{width}\" height=\"{height}\" fill=\"none\" stroke=\"black\" stroke-width=\"2\">"));
        foreach (var line in lines)
        {
            // Each stroke becomes one polyline of space-separated X,Y pairs, for example "3,4
            // 5.5,6". A stroke with no points gives an empty points attribute.
            svg.Append("<polyline points=\"").AppendJoin(' ', line.Points.Select(p => FormattableString.Invariant($"{p.X},{p.Y}"))).Append("\"/>");
        }
        return svg.Append("</svg>").ToString();
    }
}
