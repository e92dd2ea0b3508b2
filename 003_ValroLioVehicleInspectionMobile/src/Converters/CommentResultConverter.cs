/*
 * Maps inspection comment results between the stored data type, the UI model and the DTO, copying
 * CommentId, CommentText and DateTimeCreated unchanged. A null single item yields null, and a null
 * or empty list yields a new empty list.
 */
namespace ValroLio.VehicleInspection.Mobile.Converters;

/// <summary>
///     Extensions to map Inspection CommentResult Dtos, Data, and Models
/// </summary>
internal static class CommentResultConverter
{
    #region Methods

    public static CommentResultDto? ToDtoModel(this CommentResultData? data)
    {
        if (data is null)
        {
            return null;
        }

        return new CommentResultDto
               {
                   CommentId = data.CommentId,
                   CommentText = data.CommentText,
                   DateTimeCreated = data.DateTimeCreated,
               };
    }

    public static CommentResultDto? ToDtoModel(this CommentResultModel? uiModel)
    {
        if (uiModel is null)
        {
            return null;
        }

        return new CommentResultDto
               {
                   CommentId = uiModel.CommentId,
                   CommentText = uiModel.CommentText,
                   DateTimeCreated = uiModel.DateTimeCreated,
               };
    }

    public static List<CommentResultDto> ToDtoModelCollection(this List<CommentResultData>? data)
    {
        // A list with zero items short-circuits to a fresh list, so callers always get a non-null
        // list they can add to.
        if (data is null || data.Count == 0)
        {
            return new();
        }

        // Null entries are not skipped: the null-conditional call maps them to null elements, so
        // the output has the same count and order as the input.
        return data.Select(dto => dto?.ToDtoModel()).ToList();
    }

    public static List<CommentResultDto> ToDtoModelCollection(this List<CommentResultModel>? uiModel)
    {
        if (uiModel is null || uiModel.Count == 0)
        {
            return new();
        }

        return uiModel.Select(dto => dto?.ToDtoModel()).ToList();
    }

    public static CommentResultModel? ToUIModel(this CommentResultData? data)
    {
        if (data is null)
        {
            return null;
        }

        return new CommentResultModel
               {
                   CommentId = data.CommentId,
                   CommentText = data.CommentText,
                   DateTimeCreated = data.DateTimeCreated,
               };
    }

    /// <summary>
    /// Same shape as ToDtoModelCollection, but the elements are built by ToUIModel for display.
    /// </summary>
    public static List<CommentResultModel> ToUIModelCollection(this List<CommentResultData>? data)
    {
        if (data is null || data.Count == 0)
        {
            return new();
        }

        return data.Select(dto => dto?.ToUIModel()).ToList();
    }

    #endregion
}
