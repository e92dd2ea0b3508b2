/*
 * Converts step library records between the API DTO, the local data-store model and the mobile UI
 * model, and builds checklist rows and inspection results from them. Enum fields are stored as
 * ints in the data-store model and cast back to enums on the way out, with stored timestamps
 * passed through SpecifyUTC. On submit, ToInspectionResultModel walks the checklist items and
 * turns each into a StepResultModel. It looks up the matching step library entry and template step
 * by StepLibraryId and maps attached images to media records. ToCheckStatus and ToStepResultType
 * translate between recorded result types and on-screen check statuses.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Input;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Controls.Images.Models;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Converters;

internal static class StepLibraryConverter
{
    #region Api.Shared.Dto To DataStoreModel

    /// <summary>
    /// A null DTO gives null. Each enum is stored as its int value, and ToUIModel casts it back, so
    /// enum numeric values must stay stable for stored rows to read back correctly.
    /// </summary>
    public static StepLibraryData ToDataStoreModel(this StepLibraryDto dto)
    {
        if (dto == null)
        {
            return null;
        }

        return new StepLibraryData
        {
            CommentRequirement = (int)dto.CommentRequirement,
            Criticality = (int)dto.Criticality,
            DateTimeUpdated = dto.DateTimeUpdated,
            Description = dto.Description,
            IsDefault = dto.IsDefault,
            Mandatory = dto.Mandatory,
            Name= dto.Name,
            OrganisationId = dto.OrganisationId,
            PhotoRequirement = (int)dto.PhotoRequirement,
            ResultType = (int)dto.ResultType,
            StepLibraryId = dto.StepLibraryId,
            StepType = (int)dto.StepType,
            UserIdUpdated = dto.UserIdUpdated
        };
    }

    /// <summary>
    /// A null or empty input gives an empty list, never null. Null DTOs are dropped because
    /// ToDataStoreModel returns null for them, so the output can be shorter than the input.
    /// </summary>
    public static List<StepLibraryData> ToDataStoreModelCollection(this List<StepLibraryDto> dtoList)
    {
        var result = new List<StepLibraryData>();
        if (dtoList == null || !dtoList.Any())
        {
            return result;
        }

        foreach (var dto in dtoList)
        {
            var data = dto.ToDataStoreModel();
            if (data != null)
            {
                result.Add(data);
            }
        }

        return result;
    }

    #endregion

    #region MobileUiModel To DataStoreModel

    public static StepLibraryData ToDataStoreModel(this StepLibraryModel model)
    {
        if (model == null)
        {
            return null;
        }

        return new StepLibraryData
        {
            CommentRequirement = (int)model.CommentRequirement,
            Criticality = (int)model.Criticality,
            DateTimeUpdated = model.DateTimeUpdated,
            Description = model.Description,
            IsDefault = model.IsDefault,
            Mandatory = model.Mandatory,
            Name = model.Name,
            OrganisationId = model.OrganisationId,
            PhotoRequirement = (int)model.PhotoRequirement,
            ResultType = (int)model.ResultType,
            StepLibraryId = model.StepLibraryId,
            StepType = (int)model.StepType,
            UserIdUpdated = model.UserIdUpdated
        };
    }

    /// <summary>
    /// Unlike the DTO overload, null entries are kept as null elements, so the output length always
    /// equals the input length. For example, [a, null] becomes [data(a), null].
    /// </summary>
    public static List<StepLibraryData> ToDataStoreModelCollection(this List<StepLibraryModel> uiModelList)
    {
        return uiModelList == null || !uiModelList.Any()
            ? new List<StepLibraryData>()
            : uiModelList.Select(dto => dto?.ToDataStoreModel()).ToList();
    }

    #endregion

    #region DataStoreModel To MobileUiModel 

    /// <summary>
    /// The ints are cast back to enums without range checks. A stored int with no matching enum
    /// member comes through as an undefined enum value rather than failing.
    /// </summary>
    public static StepLibraryModel ToUIModel(this StepLibraryData data)
    {
        if (data == null)
        {
            return null;
        }

        return new StepLibraryModel
        {
            CommentRequirement = (CommentRequirement)data.CommentRequirement,
            Criticality = (Criticality)data.Criticality,
            DateTimeUpdated = data.DateTimeUpdated.SpecifyUTC(),
            Description = data.Description,
            IsDefault = data.IsDefault,
            Mandatory = data.Mandatory,
            Name = data.Name,
            OrganisationId = data.OrganisationId,
            PhotoRequirement = (PhotoRequirement)data.PhotoRequirement,
            ResultType = (StepResultType)data.ResultType,
            StepLibraryId = data.StepLibraryId,
            StepType = (StepType)data.StepType,
            UserIdUpdated = data.UserIdUpdated
        };
    }

    /// <summary>
    /// Builds the UI model from a recorded step result, so it carries result fields such as
    /// StepRecordId, completion time, result text and comments. Library-only fields such as
    /// IsDefault, OrganisationId and UserIdUpdated are left at their defaults. The Comments and
    /// ImageFilenames properties are assigned the same list references held by the result, not new
    /// lists.
    /// </summary>
    public static StepLibraryModel ToUIModel(this StepResultModel data)
    {
        if (data == null)
        {
            return null;
        }

        return new StepLibraryModel
        {
            StepRecordId = data.StepRecordId,
            StepLibraryId = data.StepLibraryId,
            Description =  data.Description,
            StepType = data.StepType, 
            InspectionSection = data.InspectionSection,
            Criticality = data.Criticality,
            Mandatory = data.Mandatory,
            CommentRequirement = data.CommentRequirement,
            PhotoRequirement = data.PhotoRequirement,
            ResultType = data.ResultType,
            Name = data.Name,
            DateTimeCompleted = data.DateTimeCompleted.SpecifyUTC(),
            DateTimeCreated = data.DateTimeCreated.SpecifyUTC(),
            ResultText = data.ResultText,
            Comments = data?.CommentResults,
            ImageFilenames = data?.MediaPaths
        };
    }

    /// <summary>
    /// This has the same null handling as the UI-to-store collection: null or empty input gives an
    /// empty list, and null elements map to null elements.
    /// </summary>
    public static List<StepLibraryModel> ToUIModelCollection(this List<StepLibraryData> dataModelList)
    {
        return dataModelList == null || !dataModelList.Any()
            ? new List<StepLibraryModel>()
            : dataModelList.Select(dto => dto?.ToUIModel()).ToList();
    }

    #endregion

    #region MobileUiModel To CheckListItemModel

    /// <summary>
    /// Null steps are skipped. ToList on the ConcurrentQueue returns items in enqueue order, so
    /// rows follow the order of stepLibraryList. The constructor takes the item command before the
    /// pass and fail commands, which differs from this method's parameter order.
    /// </summary>
    public static List<CheckListItemModel> ToChecklistModelCollection(this List<StepLibraryModel> stepLibraryList, ICommand passCommand, ICommand failCommand, ICommand checkListItemCommand, ICommand selectTextCheckCommand)
    {
        var result = new ConcurrentQueue<CheckListItemModel>();
        if (stepLibraryList == null || !stepLibraryList.Any())
        {
            return result.ToList();
        }

        foreach (var stepLibrary in stepLibraryList)
        {
            if (stepLibrary != null)
            {
                result.Enqueue(new CheckListItemModel(stepLibrary, checkListItemCommand, passCommand, failCommand, selectTextCheckCommand));
            }
        }

        return result.ToList();
    }

    #endregion

    #region CheckListItemModel To MobileUiModel 

    /// <summary>
    /// When no existing result is passed, a new one is created and stamped with the current UTC
    /// time. An existing result keeps its creation time, but its Steps are replaced with a fresh
    /// list, so any earlier steps are discarded. template and checkListItem must be non-null, and
    /// AssetSource is always set to Fleet.
    /// </summary>
    public static InspectionResultModel ToInspectionResultModel(this List<CheckListItemModel> checkListItem, 
                                                                 TemplateModel template, 
                                                                 long assetId,
                                                                 List<StepLibraryModel> stepLibrary,
                                                                 long driverId,
                                                                 InspectionResultModel inspectionResult = null)
    {
        if (inspectionResult == null)
        {
            inspectionResult = new InspectionResultModel();
            inspectionResult.DateTimeCreated = DateTime.UtcNow;
        }

        inspectionResult.AssetId = assetId;
        inspectionResult.TemplateId = template.TemplateId;
        inspectionResult.TemplateDescription = template.Description;
        inspectionResult.AssetSource = AssetSource.Fleet;
        inspectionResult.DriverId = driverId;
        inspectionResult.Steps = new List<StepResultModel>();

        foreach (CheckListItemModel item in checkListItem)
        {
            // Each checklist item contributes zero or one step, and a null item contributes none.
            List<StepResultModel> items = item.ToStepResultModelCollection(stepLibrary, template.Steps, template.OrganisationId);
            inspectionResult.Steps.AddRange(items);
        }

        return inspectionResult;
    }

    public static List<StepResultModel> ToStepResultModelCollection(this CheckListItemModel checkListItem,
                                                                    List<StepLibraryModel> stepLibrary,
                                                                    List<TemplateStepLibraryModel> steps,
                                                                    long organisationId)
    {
        List<StepResultModel> result = new List<StepResultModel>();
        if (checkListItem == null)
        {
            return result;
        }

        StepResultModel stepResult = checkListItem.ToStepResultModel(stepLibrary, steps, organisationId);
        if (stepResult != null)
        {
            result.Add(stepResult);
        }

        return result;
    }

    /// <summary>
    /// stepLibrary and steps must be non-null, because FirstOrDefault is called on them directly.
    /// If StepLibraryId values are duplicated, the first match wins. When no library entry matches,
    /// the fields fall back to PassFail, Critical, not mandatory, OnFail comment and photo
    /// requirements, empty name and description, and sort order 0.
    /// </summary>
    public static StepResultModel ToStepResultModel(this CheckListItemModel checkListItem, List<StepLibraryModel> stepLibrary, List<TemplateStepLibraryModel> steps, long organisationId)
    {
        if (checkListItem == null)
        {
            return null;
        }

        StepLibraryModel stepLibraryEntry = stepLibrary.FirstOrDefault(x => x.StepLibraryId == checkListItem.StepLibraryId);
        TemplateStepLibraryModel templateStepEntry = steps.FirstOrDefault(x => x.StepLibraryId == checkListItem.StepLibraryId);

        // The ResultType comes from the library entry's StepType plus the item's status and text.
        // For example, a free-text step with empty TextResponse gives NoAnswer, and a PassFail
        // item marked Failed gives Fail. If GetImageCollection returns null, ImageFilenames and
        // MediaPaths become null while Media becomes an empty list. Each media record's EntityId
        // is the StepLibraryId.
        var model = new StepResultModel
        {
            DateTimeCompleted = checkListItem?.StepUpdated ?? default(DateTime),
            DateTimeCreated = stepLibraryEntry?.DateTimeCreated ?? default(DateTime),
            ResultType = ToStepResultType(stepLibraryEntry?.StepType ?? StepType.PassFail, checkListItem.Status, checkListItem.TextResponse),
            StepLibraryId = checkListItem.StepLibraryId,
            InspectionSection = checkListItem?.InspectionSection ?? InspectionSection.General,
            Criticality = stepLibraryEntry?.Criticality ?? Criticality.Critical,
            CommentResults = !string.IsNullOrWhiteSpace(checkListItem.Comment) ? new List<CommentResultModel> { checkListItem.Comment.ToCommentResultModel() } : new List<CommentResultModel>(),
            Name = stepLibraryEntry?.Name ?? string.Empty,
            Description = stepLibraryEntry?.Description ?? string.Empty,
            ResultText = checkListItem.TextResponse ?? string.Empty,
            SortOrder = templateStepEntry?.SortOrder ?? 0,
            StepType = stepLibraryEntry?.StepType ?? StepType.PassFail,
            Mandatory = stepLibraryEntry?.Mandatory ?? false,
            CommentRequirement = stepLibraryEntry?.CommentRequirement ?? CommentRequirement.OnFail,
            PhotoRequirement = stepLibraryEntry?.PhotoRequirement ?? PhotoRequirement.OnFail,
            ImageFilenames = checkListItem.GetImageCollection()?.Select(x => x.ImageName).ToList(),
            MediaPaths = checkListItem.GetImageCollection()?.Select(x => x.ImagePath).ToList(),
            Media = checkListItem.GetImageCollection().ToMediaBaseModelCollection(checkListItem.StepLibraryId, organisationId)
        };

        return model;
    }

    /// <summary>
    /// A null or empty collection gives an empty list, and null images are skipped, so the result
    /// only holds real media records.
    /// </summary>
    public static List<MediaBaseModel> ToMediaBaseModelCollection(this List<ImageCollectionModel> imageCollection, long stepId, long organisationId)
    {
        List<MediaBaseModel> result = new List<MediaBaseModel>();
        if (imageCollection == null || !imageCollection.Any())
        {
            return result;
        }

        foreach (ImageCollectionModel image in imageCollection)
        {
            MediaBaseModel mediaBase = image.ToMediaBaseModel(stepId, organisationId);
            if (mediaBase != null)
            {
                result.Add(mediaBase);
            }
        }

        return result;
    }

    /// <summary>
    /// Every record is flagged as a thumbnail and linked to the StepRecord entity with the given
    /// id. Only the file name is carried over; the image path is not.
    /// </summary>
    public static MediaBaseModel ToMediaBaseModel(this ImageCollectionModel image, long stepId, long organisationId)
    {
        if (image == null)
        {
            return null;
        }

        return new MediaBaseModel
        {
            Entity = Enums.MediaEntityType.StepRecord,
            EntityId = stepId,
            FileName = image.ImageName,
            IsThumbnail = true,
            OrganisationId = organisationId
        };
    }

    /// <summary>
    /// A null comment gives null. The caller only passes non-blank text, and the timestamp is the
    /// time of conversion, not when the comment was typed.
    /// </summary>
    public static CommentResultModel ToCommentResultModel(this string comment)
    {
        if (comment == null)
        {
            return null;
        }

        var result = new CommentResultModel
        {
            CommentText = comment,
            DateTimeCreated = DateTime.UtcNow
        };

        return result;
    }

    /// <summary>
    /// Answer and MobileNumber results have no pass or fail of their own, and both are shown as
    /// Passed. Any value not listed here throws NotImplementedException, so a new StepResultType
    /// needs a case here.
    /// </summary>
    public static CheckStatus ToCheckStatus(this StepResultType stepResultType)
    {
        CheckStatus result;
        switch (stepResultType)
        {
            case StepResultType.NoAnswer: result = CheckStatus.NotActioned; break;
            case StepResultType.Pass: result = CheckStatus.Passed; break;
            case StepResultType.Fail: result = CheckStatus.Failed; break;
            case StepResultType.Answer: result = CheckStatus.Passed; break;
            case StepResultType.MobileNumber: result = CheckStatus.Passed; break;
            default: throw new NotImplementedException();
        }

        return result;
    }

    /// <summary>
    /// Gives NoAnswer in two cases: a PassFail step still NotActioned, or a non-PassFail step with
    /// null or empty text. A PassFail step with empty text still reaches the switch, because the
    /// second check applies only to other step types. For example, QuestionNumeric with "12" gives
    /// Answer.
    /// </summary>
    static StepResultType ToStepResultType(this StepType stepType, CheckStatus checkStatus, string resultText)
    {
        if ((checkStatus == CheckStatus.NotActioned && stepType == StepType.PassFail) ||
            (stepType != StepType.PassFail && string.IsNullOrEmpty(resultText)))
        {
            return StepResultType.NoAnswer;
        }

        StepResultType result;
        switch (stepType)
        {
            // Any status other than Passed reaches this line as Fail, since NotActioned was
            // already handled above.
            case StepType.PassFail: result = checkStatus == CheckStatus.Passed ? StepResultType.Pass : StepResultType.Fail; break;
            case StepType.QuestionFreeText:
            case StepType.QuestionNumeric:
                result = StepResultType.Answer;
                break;
            case StepType.MobileNumber:
                result = StepResultType.MobileNumber;
                break;
            // Any step type not listed throws NotImplementedException, so adding a StepType value
            // also needs a case here.
            default:
                throw new NotImplementedException();
        }

        return result;
    }

    #endregion
}
