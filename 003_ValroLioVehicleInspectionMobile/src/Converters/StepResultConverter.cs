/*
 * Moves a step result between three shapes: the UI model edited on the device, the data-store
 * model that keeps enums as ints, and the DTO sent to the API. Data goes from UI to data store
 * through ToDataStoreModel and from data store to API through ToDtoModel. Stored results are read
 * back for display through ToUIModel and ToUIModelCollection. Besides the result fields, each
 * result carries a snapshot of its step definition (name, description, sort order, type, mandatory
 * flag and requirements), which is copied across in each conversion.
 */
using InspectionSection = ValroLio.VehicleInspection.Mobile.Enums.InspectionSection;
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Converters;

internal static class StepResultConverter
{
    /// <summary>
    /// Returns null for a null model. Timestamps are stored exactly as given here; SpecifyUTC is
    /// applied only when they are read back out in ToDtoModel and ToUIModel.
    /// </summary>
    public static StepResultData ToDataStoreModel(this StepResultModel uiModel) =>
        uiModel == null ? null : new StepResultData
        {
            StepRecordId = uiModel.StepRecordId,
            StepLibraryId = uiModel.StepLibraryId,
            
            // StepResult-specific properties
            ResultText = uiModel.ResultText,
            ResultType = (int)uiModel.ResultType,
            Criticality = (int)uiModel.Criticality,
            InspectionSection = (int)uiModel.InspectionSection,
            DateTimeCompleted = uiModel.DateTimeCompleted,
            DateTimeCreated = uiModel.DateTimeCreated,
            Comments = InspectionConverter.ToDataStoreModelCollection(uiModel.CommentResults, uiModel.StepLibraryId).ToList() ?? new List<CommentResultData>(),
            MediaPaths = uiModel.MediaPaths,
            ImageFilenames = uiModel.ImageFilenames,
            
            // Snapshotted StepLibrary properties
            Name = uiModel.Name,
            Description = uiModel.Description,
            SortOrder = uiModel.SortOrder,
            StepType = (int)uiModel.StepType,
            Mandatory = uiModel.Mandatory,
            CommentRequirement = (int)uiModel.CommentRequirement,
            PhotoRequirement = (int)uiModel.PhotoRequirement
        };

    /// <summary>
    /// Returns null for null data. Each stored int is cast straight to the API enum and keeps its
    /// numeric value, so the stored number must match the API enum member with that value.
    /// MediaPaths and ImageFilenames are passed on as stored, including when they are null.
    /// </summary>
    public static StepResultDto ToDtoModel(this StepResultData data) =>
        data == null ? null : new StepResultDto
        {
            CommentRequirement = (Api.Shared.Enums.CommentRequirement)data.CommentRequirement,
            CommentResults = CommentResultConverter.ToDtoModelCollection(data.Comments),
            Criticality = (Api.Shared.Enums.Criticality)data.Criticality,
            DateTimeCompleted = data.DateTimeCompleted.SpecifyUTC(),
            DateTimeCreated = data.DateTimeCreated.SpecifyUTC(),
            Description = data.Description,
            ImageFilenames = data.ImageFilenames,
            InspectionSection = (Api.Shared.Enums.InspectionSection)data.InspectionSection,
            Mandatory = data.Mandatory,
            MediaPaths = data.MediaPaths,
            Name = data.Name,
            PhotoRequirement = (Api.Shared.Enums.PhotoRequirement)data.PhotoRequirement,
            ResultText = data.ResultText,
            ResultType = (Api.Shared.Enums.StepResultType)data.ResultType,
            SortOrder = data.SortOrder,
            StepLibraryId = data.StepLibraryId,
            StepRecordId = data.StepRecordId,
            StepType = (Api.Shared.Enums.StepType)data.StepType
        };

    public static StepResultModel ToUIModel(this StepResultData data) =>
        data == null ? null : new StepResultModel
        {
            StepRecordId = data.StepRecordId,
            StepLibraryId = data.StepLibraryId,
            
            // StepResult-specific properties
            ResultText = data.ResultText,
            ResultType = (StepResultType)data.ResultType,
            Criticality = (Criticality)data.Criticality,
            InspectionSection = (InspectionSection)data.InspectionSection,
            DateTimeCompleted = data.DateTimeCompleted.SpecifyUTC(),
            DateTimeCreated = data.DateTimeCreated.SpecifyUTC(),
            CommentResults = CommentResultConverter.ToUIModelCollection(data.Comments),
            MediaPaths = data.MediaPaths ?? new List<string>(),
            ImageFilenames = data.ImageFilenames ?? new List<string>(),
            
            Name = data.Name,
            Description = data.Description,
            SortOrder = data.SortOrder,
            StepType = (StepType)data.StepType,
            Mandatory = data.Mandatory,
            CommentRequirement = (CommentRequirement)data.CommentRequirement,
            PhotoRequirement = (PhotoRequirement)data.PhotoRequirement
        };

    /// <summary>
    /// Keeps the stored order rather than sorting by SortOrder. A null or empty list gives a new
    /// empty list, and null elements map to null entries.
    /// </summary>
    public static List<StepResultModel> ToUIModelCollection(this List<StepResultData> data) =>
        data == null ||
        data.Count == 0 ? new List<StepResultModel>() :
        data.Select(dto =>
        {
            if (dto == null)
                return null;

            return dto.ToUIModel();
        }).ToList();
}
