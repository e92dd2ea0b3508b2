/*
 * Lets the driver review one repaired open issue and approve it as Resolved or decline it as Open.
 * ApplyQueryAttributes must run before InitializeAsync, because InitializeAsync reads the issue
 * from _openIssue without a null check. InitializeAsync loads the organisation's comment and photo
 * requirements and shows the issue's comments. It then shows them again when the service returns
 * the fetched list. AddPhoto stores each captured photo in ImageCollection. Approve and Decline
 * both go through Review, which checks the requirements, writes the outcome onto the shared model,
 * hands it to IOpenIssueService, replaces it in the service's current list, broadcasts a refresh
 * and pops the page.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Enums;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Api.Shared.Enums;
using ValroLio.VehicleInspection.Mobile.Controls.Images.Models;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using OpenIssueStatus = ValroLio.VehicleInspection.Mobile.Enums.OpenIssueStatus;

namespace ValroLio.VehicleInspection.Mobile.ViewModels.Assets;

/// <summary>
/// One repaired open issue (query "OpenIssue"): its earlier comments, then the driver approves the
/// repair (Resolved) or declines it (Open again), with the comment and photos the organisation asks for.
/// </summary>
public partial class ReviewAssetRepairViewModel : BaseViewModel, IQueryAttributable
{
    private readonly ILogger<ReviewAssetRepairViewModel> _logger;
    private readonly INavigationService _navigationService;
    private readonly ILanguageService _languageService;
    private readonly IOpenIssueService _openIssueService;
    private readonly IMaintenanceSettingsService _maintenanceSettingsService;
    private readonly IUserAccountInfo _userAccountInfo;
    private readonly IMobileMediaService _mobileMediaService;
    private readonly IMainThreadService _mainThreadService;
    private readonly IPopupService _popupService;

    /// <summary>
    /// Set only by ApplyQueryAttributes; Review returns early when it is null.
    /// </summary>
    private OpenIssueModel _openIssue;
    /// <summary>
    /// Both requirements stay at their enum defaults until InitializeAsync fills them from the
    /// maintenance settings.
    /// </summary>
    private CommentRequirement _commentRequirement;
    private PhotoRequirement _photoRequirement;

    [ObservableProperty] private string _headerText;
    [ObservableProperty] private string _descriptionText;
    [ObservableProperty] private ObservableCollection<CommentModel> _comments = new();
    [ObservableProperty] private string _commentText;
    [ObservableProperty] private bool _showCommentSection = true;
    /// <summary>
    /// Photos saved during this visit; on submit their paths and names become the issue's
    /// MediaPaths and ImageFilenames.
    /// </summary>
    [ObservableProperty] private ObservableCollection<ImageCollectionModel> _imageCollection = new();
    [ObservableProperty] private bool _isLightboxVisible;
    [ObservableProperty] private ImageSource _imageData;

    public ReviewAssetRepairViewModel(ILogger<ReviewAssetRepairViewModel> logger, INavigationService navigationService,
        ILanguageService languageService, IOpenIssueService openIssueService, IMaintenanceSettingsService maintenanceSettingsService,
        IUserAccountInfo userAccountInfo, IMobileMediaService mobileMediaService, IMainThreadService mainThreadService, IPopupService popupService)
    {
        _logger = logger;
        _navigationService = navigationService;
        _languageService = languageService;
        _openIssueService = openIssueService;
        _maintenanceSettingsService = maintenanceSettingsService;
        _userAccountInfo = userAccountInfo;
        _mobileMediaService = mobileMediaService;
        _mainThreadService = mainThreadService;
        _popupService = popupService;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("OpenIssue", out var openIssue))
        {
            // A value of another type becomes null through the as cast; a missing key leaves the
            // earlier value in place.
            _openIssue = openIssue as OpenIssueModel;
        }
    }

    public override Task InitializeAsync()
    {
        // The first driver's OrganisationGroupId keys both the requirement lookup and the comment
        // fetch below.
        var orgId = _userAccountInfo.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId;
        (_commentRequirement, _photoRequirement) = _maintenanceSettingsService.PreviousRepairsPhotoAndCommentRequirments(orgId);
        // Only Hide hides the comment box; any other requirement value shows it.
        ShowCommentSection = _commentRequirement != CommentRequirement.Hide;

        HeaderText = _openIssue.StepName;
        DescriptionText = _openIssue.StepDescription;
        // The comments already carried on the model are shown at once, and the service callback
        // later replaces them with the fetched list.
        ShowComments(_openIssue.Comments);
        _openIssueService.GetOpenIssueComments(orgId, _openIssue.OpenIssueId, comments => _mainThreadService.InvokeOnMainThread(() => ShowComments(comments)));
        return Task.CompletedTask;
    }

    private void ShowComments(List<OpenIssueCommentModel> comments)
    {
        // A null list counts as empty and null entries are dropped. The rest are listed newest
        // first, with UTC times turned local and formatted as day, short month, year and 24-hour
        // time. A new collection is assigned each time, so the bound list is replaced as a whole.
        Comments = new ObservableCollection<CommentModel>((comments ?? new()).Where(x => x is not null)
            .OrderByDescending(x => x.DateTimeUpdated)
            .Select(x => new CommentModel { Comment = x.CommentText, DateTimeCreated = x.DateTimeUpdated.ToLocalTime().ToString("d MMM yyyy, HH:mm") }));
    }

    [RelayCommand]
    private Task BackButton() => _navigationService.PopAsync();

    [RelayCommand]
    private async Task AddPhoto()
    {
        // Without camera permission nothing is captured and no message is shown.
        if (!await _mobileMediaService.EnsureCameraPermissionAsync())
        {
            return;
        }

        var media = await _mobileMediaService.CaptureMediaAsync(MediaType.Photo);
        // A null result or missing data means the capture produced nothing, so nothing is added.
        if (media?.Item2 is null)
        {
            return;
        }

        // Only the extension of the captured name is kept. For issue 42 and a .jpg capture this
        // gives openissue_42_ followed by 32 hex digits and .jpg, so repeated photos never share a
        // name.
        var fileName = $"openissue_{_openIssue.OpenIssueId}_{Guid.NewGuid():N}{Path.GetExtension(media.Item1)}";
        // When resizing returns null, the original bytes are saved instead.
        var data = await _mobileMediaService.ResizeMediaAsync(MediaType.Photo, media.Item2, media.Item1) ?? media.Item2;
        var (success, filePath) = await _mobileMediaService.SaveFileAsync(fileName, data);
        // A failed save silently leaves the photo out of the collection.
        if (success)
        {
            ImageCollection.Add(new ImageCollectionModel { ImageName = fileName, ImagePath = filePath });
        }
    }

    [RelayCommand]
    private void OpenImageLightbox(ImageCollectionModel image)
    {
        ImageData = image?.DisplayImage;
        // The lightbox opens only when the tapped item yields a display image; a null item leaves
        // it closed.
        IsLightboxVisible = ImageData is not null;
    }

    [RelayCommand]
    private void CloseImageLightbox()
    {
        IsLightboxVisible = false;
        ImageData = null;
    }

    [RelayCommand]
    private Task Approve() => Review(true);

    [RelayCommand]
    private Task Decline() => Review(false);

    /// <summary>
    /// A comment or photo set to OnFail is needed only to decline; Always needs it either way.
    /// </summary>
    private async Task Review(bool approve)
    {
        // IsBusy blocks a second tap while a review is being submitted.
        if (IsBusy || _openIssue is null)
        {
            return;
        }

        // With OnFail, approving gives Required(false, true) = false, but declining gives true.
        // Always gives true either way, and Hide gives false either way.
        bool Required(bool always, bool onFail) => always || (onFail && !approve);
        // A comment of only whitespace counts as missing.
        if (Required(_commentRequirement == CommentRequirement.Always, _commentRequirement == CommentRequirement.OnFail) && string.IsNullOrWhiteSpace(CommentText))
        {
            await _popupService.Alert(_languageService.Translate("Please add a comment"), _languageService.Translate("Comment required"), string.Empty, _languageService.Translate("Close"));
            return;
        }

        if (Required(_photoRequirement == PhotoRequirement.Always, _photoRequirement == PhotoRequirement.OnFail) && ImageCollection.Count == 0)
        {
            await _popupService.Alert(_languageService.Translate("Please add a photo"), _languageService.Translate("Photo required"), string.Empty, _languageService.Translate("Close"));
            return;
        }

        IsBusy = true;
        try
        {
            // Declining returns the issue to Open so that it appears again as unresolved.
            _openIssue.Status = approve ? OpenIssueStatus.Resolved : OpenIssueStatus.Open;
            // Makes sure a list exists before the new comment is appended.
            _openIssue.Comments ??= new();
            if (!string.IsNullOrWhiteSpace(CommentText))
            {
                // Stamped in UTC, which ShowComments converts to local time for display.
                _openIssue.Comments.Add(new OpenIssueCommentModel { OpenIssueId = _openIssue.OpenIssueId, CommentText = CommentText.Trim(), DateTimeUpdated = DateTime.UtcNow });
            }
            // Both lists are built from ImageCollection in the same order, so the path and the
            // file name at the same index belong to the same photo.
            _openIssue.MediaPaths = ImageCollection.Select(x => x.ImagePath).ToList();
            _openIssue.ImageFilenames = ImageCollection.Select(x => x.ImageName).ToList();

            if (approve)
            {
                _openIssueService.ApproveOpenIssue(_openIssue);
            }
            else
            {
                _openIssueService.DeclineOpenIssue(_openIssue);
            }

            // RemoveAll followed by Add keeps one entry per issue id, and that entry is the
            // updated model.
            _openIssueService.CurrentOpenIssuesList.RemoveAll(x => x.OpenIssueId == _openIssue.OpenIssueId);
            _openIssueService.CurrentOpenIssuesList.Add(_openIssue);
            _openIssueService.RemoveOpenIssue(_openIssue.OpenIssueId);
            // Tells listeners that open-issue statuses have changed.
            WeakReferenceMessenger.Default.Send(new RefreshOpenIssueStatusMessage(true));
            _logger.LogInformation("Open issue {id} {action}", _openIssue.OpenIssueId, approve ? "approved" : "declined");

            await _navigationService.PopAsync();
        }
        finally
        {
            // Reset even if a service call or navigation throws; the validation returns above
            // never set it.
            IsBusy = false;
        }
    }
}
