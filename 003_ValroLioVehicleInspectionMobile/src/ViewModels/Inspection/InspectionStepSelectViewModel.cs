/*
 * Edits one checklist row received through the query. Pass and Fail set its status and timestamp,
 * and a photo is captured, resized and saved to a file whose name and path are added to the row
 * and to the bound ImageCollection. A lightbox shows a chosen image. The row object itself is
 * edited, so its holder sees the changes once NavigateBack stamps StepUpdated and the page closes.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ValroLio.Mobile.Core.Enums;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Controls.Images.Models;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

/// <summary>
/// Edits one checklist step (query "SelectedStep", the row's CheckListItemModel): pass or fail, the
/// typed answer, the comment and photos. Edits go straight into the row; when the page closes the
/// checklist counts and saves them (EvaluateChecklistStateMessage).
/// </summary>
public partial class InspectionStepSelectViewModel : InspectionBaseViewModel, IQueryAttributable
{
    private readonly ILogger<InspectionStepSelectViewModel> _logger;
    private readonly IMobileMediaService _mobileMediaService;

    /// <summary>
    /// Null until ApplyQueryAttributes receives a CheckListItemModel; Pass, Fail, AddPhoto and
    /// NavigateBack skip their edits while it is null.
    /// </summary>
    [ObservableProperty] private CheckListItemModel _step;
    [ObservableProperty] private ObservableCollection<ImageCollectionModel> _imageCollection = new();
    [ObservableProperty] private Keyboard _responseKeyboard = Keyboard.Text;
    [ObservableProperty] private bool _isLightboxVisible;
    [ObservableProperty] private ImageSource _imageData;

    public InspectionStepSelectViewModel(ILogger<InspectionStepSelectViewModel> logger, IAssetSelectionService assetSelectionService, ILanguageService languageService,
        IInspectionService inspectionService, INavigationService navigationService, IPreferences preferences, IMobileMediaService mobileMediaService)
        : base(assetSelectionService, languageService, inspectionService, navigationService, preferences)
    {
        _logger = logger;
        _mobileMediaService = mobileMediaService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // A missing key or a value of another type leaves the page unchanged.
        if (query.TryGetValue("SelectedStep", out var value) && value is CheckListItemModel step)
        {
            Step = step;
            // A null title or subtitle is translated as an empty string.
            HeaderText = _languageService.Translate(step.Title ?? string.Empty);
            DescriptionText = _languageService.Translate(step.Subtitle ?? string.Empty);
            // Numeric questions get the numeric keyboard, mobile numbers the telephone keyboard,
            // and every other step type the text keyboard.
            ResponseKeyboard = step.StepType switch
            {
                StepType.QuestionNumeric => Keyboard.Numeric,
                StepType.MobileNumber => Keyboard.Telephone,
                _ => Keyboard.Text
            };
            // Seeded from the row's existing images; AddPhoto then adds each new image to both the
            // row and this collection.
            ImageCollection = new ObservableCollection<ImageCollectionModel>(step.GetImageCollection());
        }
    }

    /// <summary>
    /// The row's time is stamped as the editor closes, so typed answers and comments are dated too.
    /// </summary>
    public override async Task NavigateBack()
    {
        if (Step is not null)
        {
            Step.StepUpdated = DateTime.UtcNow;
        }

        await base.NavigateBack();
    }

    [RelayCommand]
    private void Pass() => SetStatus(CheckStatus.Passed);

    [RelayCommand]
    private void Fail() => SetStatus(CheckStatus.Failed);

    private void SetStatus(CheckStatus status)
    {
        if (Step is not null)
        {
            Step.Status = status;
            Step.StepUpdated = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Takes a photo, resizes it and saves it in the app data folder; the row keeps its name and path.
    /// </summary>
    [RelayCommand]
    private async Task AddPhoto()
    {
        try
        {
            // Ends quietly when no step is loaded or camera permission is refused.
            if (Step is null || !await _mobileMediaService.EnsureCameraPermissionAsync())
            {
                return;
            }

            var media = await _mobileMediaService.CaptureMediaAsync(MediaType.Photo);
            // A cancelled capture or one without data stops here; Item1 gives the file extension
            // and Item2 the data.
            if (media?.Item2 is null)
            {
                return;
            }

            // Unique per photo: for step 42 and a .jpg capture the name is step_42_ followed by 32
            // hex digits and .jpg, because the N format drops the hyphens.
            var fileName = $"step_{Step.StepLibraryId}_{Guid.NewGuid():N}{Path.GetExtension(media.Item1)}";
            // When resizing returns null, the original data is saved.
            var data = await _mobileMediaService.ResizeMediaAsync(MediaType.Photo, media.Item2, media.Item1) ?? media.Item2;
            var (success, filePath) = await _mobileMediaService.SaveFileAsync(fileName, data);
            // A failed save leaves the row and the collection unchanged.
            if (success)
            {
                var image = new ImageCollectionModel { ImageName = fileName, ImagePath = filePath };
                Step.AddImage(image);
                ImageCollection.Add(image);
                Step.StepUpdated = DateTime.UtcNow;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error adding a photo to the step");
        }
    }

    [RelayCommand]
    private void OpenImageLightbox(ImageCollectionModel image)
    {
        // A null image, or one without DisplayImage, leaves the lightbox closed.
        ImageData = image?.DisplayImage;
        IsLightboxVisible = ImageData is not null;
    }

    [RelayCommand]
    private void CloseImageLightbox()
    {
        IsLightboxVisible = false;
        ImageData = null;
    }
}
