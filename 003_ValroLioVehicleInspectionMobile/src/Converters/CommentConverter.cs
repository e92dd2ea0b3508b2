namespace ValroLio.VehicleInspection.Mobile.Converters;

/// <summary>
///     Extensions to map Open Issue Comment Dtos, Data, and Models
/// </summary>
internal static class CommentConverter
{
    #region Methods

    /// <summary>
    ///     Convert <see cref="OpenIssueCommentDto" /> to <see cref="OpenIssueCommentData" />
    /// </summary>
    public static OpenIssueCommentData? ToDataStoreModel(this OpenIssueCommentDto? dto)
    {
        if (dto is null)
        {
            return null;
        }

        // The stored timestamp is marked as UTC, so later conversions treat it as UTC and not
        // local time.
        return new OpenIssueCommentData
               {
                   CommentId = dto.CommentId,
                   CommentText = dto.CommentText,
                   DateTimeUpdated = dto.DateTimeUpdated.SpecifyUTC(),
                   OpenIssueId = dto.OpenIssueId,
               };
    }

    /// <summary>
    ///     Convert <see cref="OpenIssueCommentDto" /> Collection to <see cref="OpenIssueCommentData" />  Collection
    /// </summary>
    public static List<OpenIssueCommentData> ToDataStoreModelCollection(this List<OpenIssueCommentDto>? dtoList)
    {
        if (dtoList is null || !dtoList.Any())
        {
            return new();
        }

        // The non-null return type does not hold every time: a null item in the list becomes a
        // null entry.
        return dtoList.Select(dto => dto?.ToDataStoreModel()).ToList();
    }

    /// <summary>
    ///     Convert <see cref="OpenIssueCommentData" /> to <see cref="OpenIssueCommentModel" />
    /// </summary>
    public static OpenIssueCommentModel? ToUIModel(this OpenIssueCommentData? data)
    {
        if (data is null)
        {
            return null;
        }

        // DateTimeUpdated is marked as UTC again here, because the value read from storage may not
        // keep its kind.
        return new OpenIssueCommentModel
               {
                   CommentId = data.CommentId,
                   CommentText = data.CommentText,
                   DateTimeUpdated = data.DateTimeUpdated.SpecifyUTC(),
                   OpenIssueId = data.OpenIssueId,
               };
    }

    /// <summary>
    ///     Convert <see cref="OpenIssueCommentData" /> Collection to <see cref="OpenIssueCommentModel" />  Collection
    /// </summary>
    public static List<OpenIssueCommentModel> ToUIModelCollection(this List<OpenIssueCommentData>? dataModelList)
    {
        if (dataModelList is null || !dataModelList.Any())
        {
            return new();
        }

        // Null items stay as null entries, so the list keeps its length and order.
        return dataModelList.Select(dto => dto?.ToUIModel()).ToList();
    }

    /// <summary>
    ///     Convert <see cref="OpenIssueCommentModel" /> to <see cref="OpenIssueCommentDto" />
    /// </summary>
    public static OpenIssueCommentDto? ToDTOModel(this OpenIssueCommentModel? data)
    {
        if (data is null)
        {
            return null;
        }

        // Unlike the other two paths, no UTC marking is done here; the model's timestamp is passed
        // on as it is.
        return new OpenIssueCommentDto
               {
                   CommentId = data.CommentId,
                   CommentText = data.CommentText,
                   DateTimeUpdated = data.DateTimeUpdated,
                   OpenIssueId = data.OpenIssueId,
               };
    }

    /// <summary>
    ///     Convert <see cref="OpenIssueCommentModel" /> Collection to <see cref="OpenIssueCommentDto" />  Collection
    /// </summary>
    public static List<OpenIssueCommentDto> ToDTOModelCollection(
        this List<OpenIssueCommentModel>? dataModelList
    )
    {
        if (dataModelList is null || !dataModelList.Any())
        {
            return new();
        }

        return dataModelList.Select(dto => dto?.ToDTOModel()).ToList();
    }

    /// <summary>
    ///     Convert <see cref="OpenIssueCommentModel" /> to <see cref="OpenIssueCommentData" />
    /// </summary>
    public static OpenIssueCommentData? ToDataStoreModel(this OpenIssueCommentModel? data)
    {
        if (data is null)
        {
            return null;
        }

        // The timestamp is copied without SpecifyUTC. ToUIModel adds that marking when the data is
        // read back.
        return new OpenIssueCommentData
               {
                   CommentId = data.CommentId,
                   CommentText = data.CommentText,
                   DateTimeUpdated = data.DateTimeUpdated,
                   OpenIssueId = data.OpenIssueId,
               };
    }

    /// <summary>
    ///     Convert <see cref="OpenIssueCommentModel" /> Collection to <see cref="OpenIssueCommentData" />  Collection
    /// </summary>
    public static List<OpenIssueCommentData> ToDataStoreModelCollection(
        this List<OpenIssueCommentModel>? dataModelList
    )
    {
        if (dataModelList is null || !dataModelList.Any())
        {
            return new();
        }

        return dataModelList.Select(dto => dto?.ToDataStoreModel()).ToList();
    }

    #endregion
}
