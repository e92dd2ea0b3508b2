/*
 * Converts inspection step records and their comments from API DTOs into data-store models, and
 * from data-store models into UI models. The data-store layer holds enum fields as ints: DTO enums
 * are cast to int on the way in and cast back to the mobile enums on the way out. The step
 * converters call the comment converters so that a record's comments travel with it. The
 * collection methods turn a null or empty list into a new empty list rather than null.
 */
using CommentResultDto = ValroLio.VehicleInspection.Api.Shared.Dto.StepRecordCommentDto;
using StepRecordDto = ValroLio.VehicleInspection.Api.Shared.Dto.StepRecordDto;
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Converters;

internal static class StepRecordConverter
{
    /// <summary>
    /// Returns null for a null DTO. Otherwise it copies each field and casts every enum to its
    /// underlying int, so a Criticality member whose numeric value is 2 is stored as 2.
    /// </summary>
    public static StepRecordData ToDataStoreModel(this StepRecordDto dto)
    {
        if (dto == null)
            return null;

        return new StepRecordData
        {
            CommentRequirement = (int)dto.CommentRequirement,
            Criticality = (int)dto.Criticality,
            Description = dto.Description,
            Mandatory = dto.Mandatory,
            Name = dto.Name,
            PhotoRequirement = (int)dto.PhotoRequirement,
            ResultType = (int)dto.ResultType,
            SortOrder = dto.SortOrder,
            StepLibraryId = dto.StepLibraryId,
            StepType = (int)dto.StepType,
            UserIdUpdated = dto.UserIdUpdated,

            InspectionId = dto.InspectionId,
            DateTimeCompleted = dto.DateTimeCompleted,
            DateTimeCreated = dto.DateTimeCreated,
            DriverId = dto.DriverId,
            OpenIssueId = dto.OpenIssueId,
            ResultText = dto.ResultText,
            StepRecordId = dto.StepRecordId,
            Comments = ToDataStoreModelCollection(dto.Comments),
            User = dto.User,
            ImageFilenames = dto.ImageFilenames
        };
    }

    public static CommentResultData ToDataStoreModel(this CommentResultDto dto)
    {
        if (dto == null)
            return null;

        return new CommentResultData
        {
            CommentId = dto.CommentId,
            CommentText = dto.CommentText,
            DateTimeCreated = dto.DateTimeUpdated,
            StepLibraryId = dto.StepRecordId
        };
    }

    public static List<StepRecordData> ToDataStoreModelCollection(this List<StepRecordDto> dtoList)
    {
        // A null or empty input gives a new empty list. A null element inside a non-empty list
        // becomes a null entry, so the output keeps the input's count and order.
        if (dtoList == null || !dtoList.Any())
            return new List<StepRecordData>();

        return dtoList.Select(dto =>
        {
            if (dto == null)
                return null;

            return dto.ToDataStoreModel();
        }).ToList();
    }

    public static List<CommentResultData> ToDataStoreModelCollection(this List<CommentResultDto> dtoList)
    {
        if (dtoList == null || !dtoList.Any())
            return new List<CommentResultData>();

        return dtoList.Select(dto =>
        {
            if (dto == null)
                return null;

            return dto.ToDataStoreModel();
        }).ToList();
    }

    /// <summary>
    /// Casts the stored ints back to the mobile enums and passes both timestamps through
    /// SpecifyUTC. Null image filenames are replaced with an empty list so the UI can enumerate
    /// them directly.
    /// </summary>
    public static StepLibraryModel ToUIModel(this StepRecordData data) =>
        data == null ? null : new StepLibraryModel
        {
            StepRecordId = data.StepRecordId,
            StepLibraryId = data.StepLibraryId,
            ResultText = data.ResultText,
            ResultType = (StepResultType)data.ResultType,
            Criticality = (Criticality)data.Criticality,
            DateTimeCompleted = data.DateTimeCompleted.SpecifyUTC(),
            DateTimeCreated = data.DateTimeCreated.SpecifyUTC(),
            Comments = CommentResultConverter.ToUIModelCollection(data.Comments),
            ImageFilenames = data.ImageFilenames ?? new List<string>(),
            Name = data.Name,
            Description = data.Description,
            StepType = (StepType)data.StepType,
            Mandatory = data.Mandatory,
            CommentRequirement = (CommentRequirement)data.CommentRequirement,
            PhotoRequirement = (PhotoRequirement)data.PhotoRequirement,
            UserIdUpdated = data.UserIdUpdated,
            OpenIssueId = data.OpenIssueId,
            User = data.User
    };

    public static List<StepLibraryModel> ToUIModelCollection(this List<StepRecordData> dataModelList) =>
        dataModelList == null ||
        dataModelList.Count == 0 ? new List<StepLibraryModel>() :
        dataModelList.OrderBy(dto => dto.SortOrder).Select(dto =>
        {
            if (dto == null)
                return null;

            return dto.ToUIModel();
        }).ToList();
}
