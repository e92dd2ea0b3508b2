/*
 * Holds one inspection checklist step built from a step library record, together with the answer
 * given for it and its validation state. The setters of Status, Comment and ShouldBeValidated, and
 * of TextResponse and PhotoCount when they cross between empty and non-empty, call Validate.
 * Validate recomputes the failure flags, the Set flags and the banner text, then raises change
 * notifications for the computed properties. Images live in a private list, and AddImage and
 * RemoveDeletedImages copy its count into PhotoCount so validation follows it. Equality looks only
 * at step definition fields, not at the answer.
 */
namespace ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;

using ValroLio.VehicleInspection.Mobile.Controls.Buttons.Enums;
using ValroLio.VehicleInspection.Mobile.Controls.Images.Models;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System;
using CommunityToolkit.Mvvm.ComponentModel;

public partial class CheckListItemModel : ObservableObject
{
    private CheckStatus _status;
    private string _textResponse;
    private string _comment;
    private List<ImageCollectionModel> _imageCollection;
    private int _photoCount;
    private bool _shouldBeValidated;
    /// <summary>
    /// The three failure flags are written only by Validate and read by IsValid, so they keep their
    /// default false until a tracked property first changes.
    /// </summary>
    private bool _requiredCommentFailure;
    private bool _requiredPhotoFailure;
    private bool _requiredResponseFailure;
    [ObservableProperty]
    private bool _isTextResponseSet;
    [ObservableProperty]
    private bool _isPhotoSet;
    [ObservableProperty]
    private bool _isCommentSet;
    [ObservableProperty]
    private bool _isLastItem;
    [ObservableProperty]
    private bool _showPhotoSection;
    [ObservableProperty]
    private bool _showCommentSection;
    [ObservableProperty]
    private string _validationBannerText;

    public CheckListItemModel()
    {
        _imageCollection = new List<ImageCollectionModel>();
    }

    /// <summary>
    /// Validate is not called here, so a new item reports IsValid true and ShowBanner false until
    /// one of the validating setters runs. Any of the commands may be left null.
    /// </summary>
    public CheckListItemModel(StepLibraryModel stepLibrary, ICommand checkListItemCommand = null, ICommand passCommand = null, ICommand failCommand = null, ICommand selectTextCheckCommand = null)
    {
        StepUpdated = stepLibrary.DateTimeCompleted;
        Title = stepLibrary.Name;
        Subtitle = stepLibrary.Description;
        StepLibraryId = stepLibrary.StepLibraryId;
        StepType = stepLibrary.StepType;
        InspectionSection = stepLibrary.InspectionSection;
        ButtonType = this.GetButtonType(stepLibrary);
        IsRequired = stepLibrary.Mandatory;
        CommentRequirement = (Requirement)stepLibrary.CommentRequirement;
        PhotoRequirement = (Requirement)stepLibrary.PhotoRequirement;
        CheckPassClickCommand = passCommand;
        CheckFailClickCommand = failCommand;
        CheckListItemClickedCommand = checkListItemCommand;
        CheckTextClickedCommand = selectTextCheckCommand;

        // A section is visible for any requirement other than Hide, so both Always and OnlyOnFail
        // show it.
        ShowCommentSection = CommentRequirement != Requirement.Hide;
        ShowPhotoSection = PhotoRequirement != Requirement.Hide;

        _imageCollection = new List<ImageCollectionModel>();
    }

    #region Properties

    public long Id { get; set; }
    public string Title { get; set; }
    public string Subtitle { get; set; }
    public string Note { get; set; }
    public long StepLibraryId { get; private set; }
    public StepType StepType { get; private set; }
    public InspectionSection InspectionSection { get; set; }
    public CheckListButtonType ButtonType { get; private set; }
    public bool IsRequired { get; private set; }
    public Requirement CommentRequirement { get; private set; }
    public Requirement PhotoRequirement { get; private set; }
    public ICommand CheckPassClickCommand { get; private set; }
    public ICommand CheckFailClickCommand { get; private set; }
    public ICommand CheckListItemClickedCommand { get; private set; }
    public ICommand CheckTextClickedCommand { get; private set; }

    public DateTime StepUpdated { get; set; }

    public CheckStatus Status
    {
        get => _status;
        set
        {
            // Validate runs only when the status really changes; assigning the same value does
            // nothing.
            if (_status != value)
            {
                SetProperty(ref _status, value);
                this.Validate();
            }
        }
    }

    public string TextResponse
    {
        get => _textResponse;
        set
        {
            if (_textResponse != value)
            {
                // Only a move between blank and non-blank text can change the response failure, so
                // other edits skip validation. For example, "12" to "123" skips it, while "" to
                // "1" or "1" to "" validates.
                bool hasRelevantChange = string.IsNullOrWhiteSpace(this._textResponse) || string.IsNullOrWhiteSpace(value);
                SetProperty(ref _textResponse, value);
                if (hasRelevantChange)
                {
                    this.Validate();
                }
            }
        }
    }

    public string Comment
    {
        get => _comment;
        set
        {
            if (_comment != value)
            {
                SetProperty(ref _comment, value);
                this.Validate();
            }
        }
    }

    public int PhotoCount
    {
        get => _photoCount;
        set
        {
            if (_photoCount != value)
            {
                // Only crossing zero changes IsPhotoSet, so 2 to 3 skips validation, while 0 to 1
                // or 1 to 0 validates.
                bool hasRelevantChange = this._photoCount == 0 || value == 0;
                SetProperty(ref _photoCount, value);
                if (hasRelevantChange)
                {
                    this.Validate();
                }
            }
        }
    }

    /// <summary>
    /// This flag gates ShowBanner and HasOutstandingPhotoOrComment; the failure flags are computed
    /// whatever its value.
    /// </summary>
    public bool ShouldBeValidated
    {
        get => _shouldBeValidated;
        set
        {
            if (_shouldBeValidated != value)
            {
                SetProperty(ref _shouldBeValidated, value);
                this.Validate();
            }
        }
    }

    public bool IsValid => !this._requiredCommentFailure && !this._requiredPhotoFailure && !this._requiredResponseFailure;

    public bool ShowBanner => this.ShouldBeValidated && !this.IsValid;

    public bool IsTextStep => this.StepType == StepType.QuestionFreeText || this.StepType == StepType.QuestionNumeric || this.StepType == StepType.MobileNumber;

    /// <summary>
    /// With OnlyOnFail, a comment is required only while Status is Failed. With Hide, or a
    /// requirement other than Always, it is required in no other case.
    /// </summary>
    public bool IsCommentRequired => this.CommentRequirement == Requirement.Always ||
                                            (this.Status == CheckStatus.Failed && this.CommentRequirement == Requirement.OnlyOnFail);

    public bool IsPhotoRequired => this.PhotoRequirement == Requirement.Always ||
                                         (this.Status == CheckStatus.Failed && this.PhotoRequirement == Requirement.OnlyOnFail);

    public bool ShowCommentRequired => !this.IsCommentSet && this.IsCommentRequired;

    public bool ShowPhotoRequired => !this.IsPhotoSet && this.IsPhotoRequired;

    /// <summary>
    /// Computed on each read from Comment and PhotoCount rather than from the failure flags, and
    /// true only while ShouldBeValidated is set.
    /// </summary>
    public bool HasOutstandingPhotoOrComment => ShouldBeValidated &&
        ((this.IsCommentRequired && string.IsNullOrEmpty(this.Comment))
         || (this.IsPhotoRequired && this.PhotoCount == 0));

    #endregion

    #region Methods

    /// <summary>
    /// Returns the backing list itself. Changes made through it do not update PhotoCount, whereas
    /// AddImage and RemoveDeletedImages do.
    /// </summary>
    public List<ImageCollectionModel> GetImageCollection()
    {
        return this._imageCollection;
    }

    public void AddImage(ImageCollectionModel image)
    {
        this._imageCollection.Add(image);
        this.PhotoCount = this._imageCollection.Count;
    }

    /// <summary>
    /// Keeps only the images whose path appears in imagePaths, walking backwards so that RemoveAt
    /// does not shift indices not yet visited. For example, with paths [a, c] and images [a, b, c],
    /// b is removed and PhotoCount becomes 2. An empty list removes every image.
    /// </summary>
    public void RemoveDeletedImages(List<string> imagePaths)
    {
        for (int i = this._imageCollection.Count - 1; i >= 0; i--)
        {
            if (!imagePaths.Contains(_imageCollection[i].ImagePath))
            {
                this._imageCollection.RemoveAt(i);
            }
        }

        // this will update PhotoSet and trigger re-validating.
        this.PhotoCount = this._imageCollection.Count();
    }

    /// <summary>
    /// Answers such as Status, Comment, TextResponse, the images and Id are ignored, so two items
    /// for the same step with different answers compare equal. The exact type check also keeps a
    /// subclass instance from equalling a base instance.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null || this.GetType() != obj.GetType())
        {
            return false;
        }

        CheckListItemModel checkListItem = (CheckListItemModel)obj;

        return this.Title == checkListItem.Title
               && this.Subtitle == checkListItem.Subtitle
               && this.StepLibraryId == checkListItem.StepLibraryId
               && this.StepType == checkListItem.StepType
               && this.InspectionSection == checkListItem.InspectionSection
               && this.ButtonType == checkListItem.ButtonType
               && this.IsRequired == checkListItem.IsRequired
               && this.CommentRequirement == checkListItem.CommentRequirement
               && this.PhotoRequirement == checkListItem.PhotoRequirement;
    }

    /// <summary>
    /// Hashes the same nine fields that Equals compares. They are split into two nested Combine
    /// calls because HashCode.Combine accepts at most eight values.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(
            HashCode.Combine(this.Title, this.Subtitle, this.StepLibraryId, this.StepType),
            HashCode.Combine(this.InspectionSection, this.ButtonType, this.IsRequired,
                this.CommentRequirement, this.PhotoRequirement));
    }
    /// <summary>
    /// The Set flags are computed before the failure flags that read them, and the banner text
    /// after both. A step that is not mandatory never has a response failure, but its comment and
    /// photo requirements are still checked.
    /// </summary>
    private void Validate()
    {
        if (!this.IsRequired)
        {
            this._requiredResponseFailure = false;
        }
        else
        {
            // A PassFail step fails while it is still NotActioned; every other step type fails
            // while TextResponse is blank.
            this._requiredResponseFailure = this.StepType == StepType.PassFail
                ? this.Status == CheckStatus.NotActioned
                : string.IsNullOrWhiteSpace(this.TextResponse);
        }

        this.IsCommentSet = !string.IsNullOrWhiteSpace(this.Comment);
        this.IsPhotoSet = this.PhotoCount > 0;
        this._requiredCommentFailure = this.IsCommentRequired && !this.IsCommentSet;
        this._requiredPhotoFailure = this.IsPhotoRequired && !this.IsPhotoSet;
        this.SetValidationBannerText();

        // These properties are computed and have no setter, so their change has to be announced
        // here for bindings to refresh.
        this.OnPropertyChanged(nameof(this.IsValid));
        this.OnPropertyChanged(nameof(this.ShowBanner));
        this.OnPropertyChanged(nameof(this.ShowCommentRequired));
        this.OnPropertyChanged(nameof(this.ShowPhotoRequired));
    }

    /// <summary>
    /// Reports one message, chosen by priority: a missing response first, then comment and photo
    /// together, then comment alone, then photo alone. When nothing fails, the text is empty.
    /// </summary>
    private void SetValidationBannerText()
    {
        if (this._requiredResponseFailure)
        {
            this.ValidationBannerText = "Input required";
            return;
        }

        if (this._requiredCommentFailure && this._requiredPhotoFailure)
        {
            this.ValidationBannerText = "Comment & photo required";
            return;
        }

        if (this._requiredCommentFailure)
        {
            this.ValidationBannerText = "Comment required";
            return;
        }

        if (this._requiredPhotoFailure)
        {
            this.ValidationBannerText = "Photo required";
            return;
        }

        this.ValidationBannerText = string.Empty;
    }

    /// <summary>
    /// PassFail steps get pass and fail buttons, and every other step type gets the pencil button.
    /// </summary>
    private CheckListButtonType GetButtonType(StepLibraryModel stepLibrary)
    {
        return stepLibrary.StepType == StepType.PassFail ? CheckListButtonType.PassAndFail : CheckListButtonType.Pencil;
    }

    #endregion
}
