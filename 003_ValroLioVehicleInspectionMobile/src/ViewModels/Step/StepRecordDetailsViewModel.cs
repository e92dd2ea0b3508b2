/*
 * Shows one recorded inspection step that arrives through the navigation query.
 * ApplyQueryAttributes copies the step's name, description and photos into bindable properties.
 * The lightbox commands then show one photo full size and hide it again. A query without that key,
 * or with a value of another type, leaves every property as it was.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.VehicleInspection.Mobile.Controls.Images.Models;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Step;

/// <summary>
/// One step of a past inspection (query "SelectedInspectionStep", a StepResultModel): its name,
/// description, answer, comments and photos.
/// </summary>
public partial class StepRecordDetailsViewModel : ViewModelBase, IQueryAttributable
{
    private readonly INavigationService _navigationService;

    [ObservableProperty] private StepResultModel _step;
    [ObservableProperty] private ObservableCollection<ImageCollectionModel> _imageCollection = new();
    [ObservableProperty] private string _headerText;
    [ObservableProperty] private string _descriptionText;
    [ObservableProperty] private bool _isLightboxVisible;
    [ObservableProperty] private ImageSource _imageData;

    public StepRecordDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("SelectedInspectionStep", out var value) && value is StepResultModel step)
        {
            Step = step;
            HeaderText = step.Name;
            DescriptionText = step.Description;
            // A null MediaPaths gives an empty gallery. The i-th filename labels the i-th path.
            // When the filenames list is null or shorter, the name comes from the path, so
            // "/a/b/photo1.jpg" with no filenames shows "photo1.jpg".
            var paths = step.MediaPaths ?? new();
            // A new collection is assigned instead of refilling the old one, so the property
            // change notifies the bound gallery.
            ImageCollection = new ObservableCollection<ImageCollectionModel>(paths.Select((path, i) =>
                new ImageCollectionModel { ImagePath = path, ImageName = step.ImageFilenames?.ElementAtOrDefault(i) ?? Path.GetFileName(path) }));
        }
    }

    [RelayCommand]
    private Task BackButton() => _navigationService.PopAsync();

    [RelayCommand]
    private void OpenImageLightbox(ImageCollectionModel image)
    {
        // A null image, or one whose DisplayImage is null, keeps the lightbox closed.
        ImageData = image?.DisplayImage;
        IsLightboxVisible = ImageData is not null;
    }

    [RelayCommand]
    private void CloseImageLightbox()
    {
        // Hiding comes first; clearing ImageData then drops the shown image until the next open.
        IsLightboxVisible = false;
        ImageData = null;
    }
}
