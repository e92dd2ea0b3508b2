/*
 * Maps inspection records between three shapes: API DTOs, local store data objects and UI models,
 * in each direction the app needs. Every single-item converter is an extension method that returns
 * null for null input. Every list converter returns an empty list for null or empty input, and
 * most keep a null item as a null entry. Nested parts are converted by calling the matching
 * single-item or list converter, and the store mappings stamp child rows such as coordinates,
 * comments and external assets with the owning inspection, asset or step library id. Most enum
 * values are stored as ints and cast back to enums when read.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
    /// <summary>
    /// Holds only static extension methods and no state, so the converters can be called in any
    /// order.
    /// </summary>
    public static class InspectionConverter
    {
        /// <summary>
        /// Converts a downloaded list of full inspections for the store, one item at a time through
        /// the InspectionResultDto overload further down. Because of the ?. and ?? guards, a null
        /// list gives an empty list, and a null item becomes a null entry instead of being dropped.
        /// </summary>
        public static List<InspectionResultData> ToDataStoreModelCollection(this List<InspectionResultDto> dtoList) =>
            dtoList?.Count > 0
            ? dtoList?.Select(dto => dto?.ToDataStoreModel())?.ToList() ?? new()
            : [];

        /// <summary>
        /// Builds the store row from the screen model, copying timestamps unchanged and casting
        /// enums to int. Any Id of zero or below is stored as 0, so an Id of -3 becomes 0 while 42
        /// stays 42. Coordinates and the external asset are tagged with this inspection's ids here.
        /// ExternalAssets is called without ?. because that extension returns null for null itself.
        /// </summary>
        public static InspectionResultData ToDataStoreModel(this InspectionResultModel uiModel) => uiModel is null ? null : new InspectionResultData()
        {
            InspectionId = uiModel.InspectionId,
            OrganisationId = uiModel.OrganisationId,
            DriverId = uiModel.DriverId,
            AssetId = uiModel.AssetId,
            AssetSource = (int)uiModel.AssetSource,
            DateTimeCompleted = uiModel.DateTimeCompleted,
            DateTimeCreated = uiModel.DateTimeCreated,
            SignaturePath = uiModel.SignaturePath,
            EngineHoursReading = uiModel.EngineHoursReading,
            ReportedTo = uiModel.ReportedTo,
            HuboReadingKm = uiModel.HuboReadingKm,
            OdoReadingKm = uiModel.OdoReadingKm,
            TemplateId = uiModel.TemplateId,
            TemplateType = (int)uiModel.TemplateType,
            TemplateDescription = uiModel.TemplateDescription,
            InspectionStatus = (int)uiModel.InspectionStatus,
            EndCoordinates = uiModel.EndCoordinates?.ToDataStoreModel(uiModel.InspectionId),
            Id = uiModel.Id > default(long) ? uiModel.Id : default,
            Steps = uiModel.Steps?.ToDataStoreModelCollection(uiModel.TemplateId) ?? [],
            ExternalAssets = uiModel.ExternalAssets.ToDataStoreModel(uiModel.AssetId, uiModel.InspectionId),
            IsLocallyCreated = uiModel.IsLocallyCreated,
            StartCoordinates = uiModel.StartCoordinates?.ToDataStoreModel(uiModel.InspectionId)
        };

        /// <summary>
        /// Maps a list of inspection summaries for the store through the summary overload below; a
        /// null or empty list gives an empty list.
        /// </summary>
        public static List<InspectionResultData> ToDataStoreModelCollection(this List<InspectionSummaryDto> dtoList) =>
            dtoList is not null && dtoList.Any()
            ? dtoList?.Select(dto => dto?.ToDataStoreModel())?.ToList() ?? new()
            : [];

        /// <summary>
        /// Only the summary fields are filled: ids, status, asset, completion time and template
        /// type. Every other field keeps whatever InspectionResultData sets by default. The
        /// completion time passes through SpecifyUTC, as the API and store timestamps read in this
        /// file do.
        /// </summary>
        public static InspectionResultData ToDataStoreModel(this InspectionSummaryDto dto) => dto is null ? null : new InspectionResultData
        {
            InspectionId = dto.InspectionId,
            OrganisationId = dto.OrganisationId,
            InspectionStatus = (int)dto.InspectionStatus,
            AssetId = dto.AssetId,
            DateTimeCompleted = dto.DateTimeCompleted.SpecifyUTC(),
            TemplateType = (int)dto.TemplateType
        };

        /// <summary>
        /// Maps the UI steps of an inspection for the store, handing templateId to each step's
        /// converter; null or empty input gives an empty list.
        /// </summary>
        public static List<StepResultData> ToDataStoreModelCollection(this List<StepResultModel> uiModel, long templateId) =>
            uiModel is not null && uiModel.Any()
            ? uiModel?.Select(dto => dto?.ToDataStoreModel(templateId))?.ToList() ?? new()
            : [];

        /// <summary>
        /// Maps UI comments for the store, giving each one the stepLibraryId of the step that owns
        /// it.
        /// </summary>
        public static List<CommentResultData> ToDataStoreModelCollection(this List<CommentResultModel> uiModel, long stepLibraryId) =>
            uiModel is not null && uiModel.Any()
            ? uiModel?.Select(dto => dto?.ToDataStoreModel(stepLibraryId))?.ToList() ?? new()
            : [];

        /// <summary>
        /// Copies a UI step into the store shape, with enums cast to int and timestamps unchanged.
        /// Its comments are converted with the step's own StepLibraryId, so every stored comment
        /// points back to its library step. A null CommentResults gives an empty comment list.
        /// </summary>
        public static StepResultData ToDataStoreModel(this StepResultModel uiModel, long templateId) =>
            uiModel is null ? null : new StepResultData()
            {
                StepRecordId = uiModel.StepRecordId,
                StepLibraryId = uiModel.StepLibraryId,
                ResultText = uiModel.ResultText,
                ResultType = (int)uiModel.ResultType,
                Criticality = (int)uiModel.Criticality,
                InspectionSection = (int)uiModel.InspectionSection,
                DateTimeCompleted = uiModel.DateTimeCompleted,
                DateTimeCreated = uiModel.DateTimeCreated,
                Comments = uiModel.CommentResults?.ToDataStoreModelCollection(uiModel.StepLibraryId)?.ToList() ?? new(),
                MediaPaths = uiModel.MediaPaths,
                ImageFilenames = uiModel.ImageFilenames,
                Name = uiModel.Name,
                Description = uiModel.Description,
                SortOrder = uiModel.SortOrder,
                StepType = (int)uiModel.StepType,
                Mandatory = uiModel.Mandatory,
                CommentRequirement = (int)uiModel.CommentRequirement,
                PhotoRequirement = (int)uiModel.PhotoRequirement
            };

        /// <summary>
        /// Source is always written as Library, whatever the UI comment held, and StepLibraryId
        /// comes from the caller rather than the model. The DTO overload further down keeps the
        /// DTO's Source instead.
        /// </summary>
        public static CommentResultData ToDataStoreModel(this CommentResultModel uiModel, long stepLibraryId) => uiModel is null ? null : new CommentResultData
        {
            CommentId = uiModel.CommentId,
            CommentText = uiModel.CommentText,
            DateTimeCreated = uiModel.DateTimeCreated,
            Source = (int)Enums.CommentResultSource.Library,
            StepLibraryId = stepLibraryId
        };

        /// <summary>
        /// Turns store rows back into UI models for display; null or empty input gives an empty
        /// list.
        /// </summary>
        public static List<InspectionResultModel> ToUIModelCollection(this List<InspectionResultData> dataModelList) =>
            dataModelList is not null && dataModelList.Any()
            ? dataModelList?.Select(dto => dto?.ToUIModel())?.ToList() ?? new()
            : [];

        /// <summary>
        /// Reverse of the UI-to-store mapping: int columns are cast back to the UI enums and both
        /// timestamps pass through SpecifyUTC. Id and IsLocallyCreated are carried over,
        /// coordinates come back without their inspection id, and a null Steps gives an empty list.
        /// </summary>
        public static InspectionResultModel ToUIModel(this InspectionResultData data) =>
            data is null ? null : new InspectionResultModel()
            {
                Id = data.Id,
                InspectionId = data.InspectionId,
                OrganisationId = data.OrganisationId,
                DriverId = data.DriverId,
                InspectionStatus = (Enums.InspectionStatus)data.InspectionStatus,
                AssetId = data.AssetId,
                AssetSource = (Enums.AssetSource)data.AssetSource,
                DateTimeCompleted = data.DateTimeCompleted.SpecifyUTC(),
                DateTimeCreated = data.DateTimeCreated.SpecifyUTC(),
                SignaturePath = data.SignaturePath,
                EngineHoursReading = data.EngineHoursReading,
                HuboReadingKm = data.HuboReadingKm,
                OdoReadingKm = data.OdoReadingKm,
                ReportedTo = data.ReportedTo,
                IsLocallyCreated = data.IsLocallyCreated,
                TemplateId = data.TemplateId,
                TemplateDescription = data.TemplateDescription,
                TemplateType = (Enums.InspectionType)data.TemplateType,
                EndCoordinates = data.EndCoordinates?.ToUIModel(),
                StartCoordinates = data.StartCoordinates?.ToUIModel(),
                Steps = data.Steps?.ToUIModelCollection() ?? [],
                ExternalAssets = data.ExternalAssets.ToUIModel()
            };

        /// <summary>
        /// Reads stored comment rows back into UI comment models, the opposite direction to the
        /// other comment overloads; null or empty input gives an empty list.
        /// </summary>
        public static List<CommentResultModel> ToDataStoreModelCollection(this List<CommentResultData> data)
            => data is not null && data.Any()
            ? data?.Select(dto => dto?.ToDataStoreModel())?.ToList() ?? new()
            : [];

        /// <summary>
        /// Only the id, the text and the creation time reach the UI model, so the stored Source and
        /// StepLibraryId are left behind. The timestamp passes through SpecifyUTC.
        /// </summary>
        public static CommentResultModel ToDataStoreModel(this CommentResultData data) => data is null ? null : new CommentResultModel
        {
            CommentId = data.CommentId,
            CommentText = data.CommentText,
            DateTimeCreated = data.DateTimeCreated.SpecifyUTC()
        };

        /// <summary>
        /// Builds the upload DTO from the UI model; the local Id and IsLocallyCreated are not sent.
        /// Enums are converted by casting, so a UI status with value 2 is sent as the API status
        /// with value 2. The two enum types must therefore share numeric values. Each step goes
        /// through the ToDtoModel extension, which has its own null check, so a null step becomes a
        /// null entry instead of throwing.
        /// </summary>
        public static InspectionResultDto ToDtoModel(this InspectionResultModel uiModel) => uiModel is null ? null : new InspectionResultDto
        {
            OrganisationId = uiModel.OrganisationId,
            DriverId = uiModel.DriverId,
            AssetId = uiModel.AssetId,
            AssetSource = (Api.Shared.Enums.AssetSource)uiModel.AssetSource,
            DateTimeCompleted = uiModel.DateTimeCompleted,
            DateTimeCreated = uiModel.DateTimeCreated,
            SignaturePath = uiModel.SignaturePath,
            EngineHoursReading = uiModel.EngineHoursReading,
            ReportedTo = uiModel.ReportedTo,
            TemplateId = uiModel.TemplateId,
            HuboReadingKm = uiModel.HuboReadingKm,
            InspectionId = uiModel.InspectionId,
            InspectionStatus = (Api.Shared.Enums.InspectionStatus)uiModel.InspectionStatus,
            TemplateType = (Api.Shared.Enums.TemplateType)uiModel.TemplateType,
            TemplateDescription = uiModel.TemplateDescription,
            OdoReadingKm = uiModel.OdoReadingKm,
            Steps = uiModel.Steps?.Select(step => step.ToDtoModel())?.ToList() ?? [],
            ExternalAsset = uiModel.ExternalAssets.ToDtoModel(),
            StartCoordinates = uiModel.StartCoordinates?.ToDtoModel(),
            EndCoordinates = uiModel.EndCoordinates?.ToDtoModel()
        };

        /// <summary>
        /// List form of the step DTO converter; null or empty input gives an empty list, and a null
        /// step gives a null entry.
        /// </summary>
        public static List<StepResultDto> ToDtoModelCollection(this List<StepResultModel> uiModel) =>
            uiModel is not null && uiModel.Any()
            ? uiModel?.Select(dto => dto?.ToDtoModel()).ToList() ?? new()
            : [];

        /// <summary>
        /// Copies a UI step into the API step DTO, casting each UI enum to the API enum with the
        /// same numeric value and keeping timestamps unchanged.
        /// </summary>
        public static StepResultDto ToDtoModel(this StepResultModel uiModel) => uiModel is null ? null : new StepResultDto
        {
            StepRecordId = uiModel.StepRecordId,
            StepLibraryId = uiModel.StepLibraryId,
            ResultText = uiModel.ResultText,
            ResultType = (Api.Shared.Enums.StepResultType)uiModel.ResultType,
            Criticality = (Api.Shared.Enums.Criticality)uiModel.Criticality,
            InspectionSection = (Api.Shared.Enums.InspectionSection)uiModel.InspectionSection,
            DateTimeCompleted = uiModel.DateTimeCompleted,
            DateTimeCreated = uiModel.DateTimeCreated,
            CommentResults = uiModel.CommentResults.ToDtoModelCollection(),
            MediaPaths = uiModel.MediaPaths,
            ImageFilenames = uiModel.ImageFilenames,
            Name = uiModel.Name,
            Description = uiModel.Description,
            SortOrder = uiModel.SortOrder,
            StepType = (Api.Shared.Enums.StepType)uiModel.StepType,
            Mandatory = uiModel.Mandatory,
            CommentRequirement = (Api.Shared.Enums.CommentRequirement)uiModel.CommentRequirement,
            PhotoRequirement = (Api.Shared.Enums.PhotoRequirement)uiModel.PhotoRequirement
        };

        /// <summary>
        /// Only latitude and longitude are sent, because the DTO has no inspection link.
        /// </summary>
        public static CoordinateDto ToDtoModel(this CoordinateModel carrier) => carrier is null ? null : new CoordinateDto()
        {
            Latitude = carrier.Latitude,
            Longitude = carrier.Longitude
        };

        /// <summary>
        /// The store row needs the owning inspection id, which the caller supplies because the UI
        /// coordinate does not hold it.
        /// </summary>
        public static CoordinateData ToDataStoreModel(this CoordinateModel carrier, long inspectionId) => carrier is null ? null : new CoordinateData()
        {
            InspectionId = inspectionId,
            Latitude = carrier.Latitude,
            Longitude = carrier.Longitude
        };

        /// <summary>
        /// Drops the stored inspection id and keeps only latitude and longitude for display.
        /// </summary>
        public static CoordinateModel ToUIModel(this CoordinateData carrier) =>
            carrier is null ? null : new CoordinateModel
            {
                Latitude = carrier.Latitude,
                Longitude = carrier.Longitude
            };

        /// <summary>
        /// Works like the UI overload but for coordinates downloaded from the API, again tagged
        /// with the caller's inspection id.
        /// </summary>
        public static CoordinateData ToDataStoreModel(this CoordinateDto carrier, long inspectionId) => carrier is null ? null : new CoordinateData()
        {
            InspectionId = inspectionId,
            Latitude = carrier.Latitude,
            Longitude = carrier.Longitude
        };

        /// <summary>
        /// Unlike the UI overload, this keeps the Source sent by the API, and the creation time
        /// passes through SpecifyUTC.
        /// </summary>
        public static CommentResultData ToDataStoreModel(this CommentResultDto dto, long stepLibraryId) => dto is null ? null : new CommentResultData()
        {
            CommentId = dto.CommentId,
            CommentText = dto.CommentText,
            DateTimeCreated = dto.DateTimeCreated.SpecifyUTC(),
            StepLibraryId = stepLibraryId,
            Source = (int)dto.Source
        };

        /// <summary>
        /// Maps a step's downloaded comments and tags all of them with the same stepLibraryId; null
        /// or empty input gives an empty list.
        /// </summary>
        public static List<CommentResultData> ToDataStoreModelCollection(this List<CommentResultDto> dto, long stepLibraryId) =>
            dto is not null && dto.Any()
            ? dto?.Select(b => b?.ToDataStoreModel(stepLibraryId))?.ToList() ?? new()
            : [];

        /// <summary>
        /// Turns a downloaded step into a store row, with both timestamps passing through
        /// SpecifyUTC. The comments take this step's StepLibraryId, so a step with StepLibraryId 7
        /// stores every comment with 7.
        /// </summary>
        public static StepResultData ToDataStoreModel(this StepResultDto dto) => dto is null ? null : new StepResultData()
        {
            StepRecordId = dto.StepRecordId,
            StepLibraryId = dto.StepLibraryId,
            ResultText = dto.ResultText,
            ResultType = (int)dto.ResultType,
            Criticality = (int)dto.Criticality,
            InspectionSection = (int)dto.InspectionSection,
            DateTimeCompleted = dto.DateTimeCompleted.SpecifyUTC(),
            DateTimeCreated = dto.DateTimeCreated.SpecifyUTC(),
            Comments = dto.CommentResults?.ToDataStoreModelCollection(dto.StepLibraryId) ?? [],
            MediaPaths = dto.MediaPaths,
            ImageFilenames = dto.ImageFilenames,
            Name = dto.Name,
            Description = dto.Description,
            SortOrder = dto.SortOrder,
            StepType = (int)dto.StepType,
            Mandatory = dto.Mandatory,
            CommentRequirement = (int)dto.CommentRequirement,
            PhotoRequirement = (int)dto.PhotoRequirement
        };

        /// <summary>
        /// List form for downloaded steps, used by the inspection DTO converter below; null or
        /// empty input gives an empty list.
        /// </summary>
        public static List<StepResultData> ToDataStoreModelCollection(this List<StepResultDto> dto) =>
            dto is not null && dto.Any()
            ? dto?.Select(b => b?.ToDataStoreModel())?.ToList() ?? new()
            : [];

        /// <summary>
        /// Turns a downloaded inspection into a store row. Id and IsLocallyCreated are not set
        /// here, so they keep the defaults of InspectionResultData. Coordinates get the DTO's
        /// InspectionId, and the external asset gets both AssetId and InspectionId. A missing
        /// ExternalAsset gives null, and a missing Steps gives an empty list.
        /// </summary>
        public static InspectionResultData ToDataStoreModel(this InspectionResultDto dto) => dto is null ? null : new InspectionResultData()
        {
            InspectionId = dto.InspectionId,
            OrganisationId = dto.OrganisationId,
            DriverId = dto.DriverId,
            InspectionStatus = (int)dto.InspectionStatus,
            AssetId = dto.AssetId,
            AssetSource = (int)dto.AssetSource,
            DateTimeCompleted = dto.DateTimeCompleted.SpecifyUTC(),
            DateTimeCreated = dto.DateTimeCreated.SpecifyUTC(),
            SignaturePath = dto.SignaturePath,
            EngineHoursReading = dto.EngineHoursReading,
            HuboReadingKm = dto.HuboReadingKm,
            OdoReadingKm = dto.OdoReadingKm,
            ReportedTo = dto.ReportedTo,
            TemplateId = dto.TemplateId,
            TemplateDescription = dto.TemplateDescription,
            TemplateType = (int)dto.TemplateType,
            EndCoordinates = dto.EndCoordinates?.ToDataStoreModel(dto.InspectionId),
            StartCoordinates = dto.StartCoordinates?.ToDataStoreModel(dto.InspectionId),
            Steps = dto.Steps?.ToDataStoreModelCollection() ?? [],
            ExternalAssets = dto.ExternalAsset.ToDataStoreModel(dto.AssetId, dto.InspectionId)
        };

        /// <summary>
        /// Produces a StepRecordData row tied to the inspection id the caller gives. Unlike the
        /// StepResultData mapping, MediaPaths and InspectionSection are not copied. Comments still
        /// take the step's StepLibraryId.
        /// </summary>
        public static StepRecordData ToInspectionDataStoreModel(this StepResultModel uiModel, long inspectionId) =>
            uiModel is null ? null : new StepRecordData()
            {
                CommentRequirement = (int)uiModel.CommentRequirement,
                Criticality = (int)uiModel.Criticality,
                Description = uiModel.Description,
                Mandatory = uiModel.Mandatory,
                Name = uiModel.Name,
                PhotoRequirement = (int)uiModel.PhotoRequirement,
                ResultType = (int)uiModel.ResultType,
                SortOrder = uiModel.SortOrder,
                StepLibraryId = uiModel.StepLibraryId,
                StepType = (int)uiModel.StepType,
                DateTimeCompleted = uiModel.DateTimeCompleted,
                DateTimeCreated = uiModel.DateTimeCreated,
                InspectionId = inspectionId,
                ResultText = uiModel.ResultText,
                StepRecordId = uiModel.StepRecordId,
                Comments = uiModel.CommentResults?.ToDataStoreModelCollection(uiModel.StepLibraryId)?.ToList() ?? new(),
                ImageFilenames = uiModel.ImageFilenames
            };

        /// <summary>
        /// List form of the step record converter, tagging every record with the same inspection
        /// id; null or empty input gives an empty list.
        /// </summary>
        public static List<StepRecordData> ToInspectionDataStoreModelCollection(this List<StepResultModel> uiModel, long inspectionId) =>
            uiModel is not null && uiModel.Any()

            ? uiModel?.Select(dto => dto?.ToInspectionDataStoreModel(inspectionId))?.ToList() ?? new()
            : [];
        /// <summary>
        /// Start and end dates are copied straight into the Utc-named fields without any
        /// conversion, so whatever kind the dates have is sent as is.
        /// </summary>
        public static DateRangeFilterDto ToDtoModel(this InspectionDateRangeFilter carrier) => carrier is null ? null : new DateRangeFilterDto
        {
            EndDateUtc = carrier.EndDate,
            StartDateUtc = carrier.StartDate
        };

        /// <summary>
        /// Copies both sync dates unchanged into the API filter.
        /// </summary>
        public static SyncDateFilterDto ToDtoModel(this InspectionSyncDateFilter carrier) => carrier is null ? null : new SyncDateFilterDto
        {
            FromDateUTC = carrier.FromDateUTC,
            LastSyncDateUTC = carrier.LastSyncDateUTC
        };

        /// <summary>
        /// Builds the per-asset sync summary sent to the API. Each item's DateRange goes through
        /// the filter converter above, which returns null for a null range. A null or empty list
        /// gives an empty list.
        /// </summary>
        public static List<LastSyncedInspectionSummaryItemDto> ToDtoCollection(this List<LastSyncedInspectionSummaryItemModel> modelList) =>
            modelList?.Count > 0
            ? modelList?.Select(model => new LastSyncedInspectionSummaryItemDto()
            {
                AssetId = model.AssetId,
                DateRange = model.DateRange.ToDtoModel()
            })?.ToList() ?? new()
            : [];

        /// <summary>
        /// AssetType is cast from the UI enum to the API enum by numeric value, and no ids are
        /// sent.
        /// </summary>
        public static ExternalAssetDto ToDtoModel(this ExternalAssetModel carrier) => carrier is null ? null : new ExternalAssetDto()
        {
            AssetType = (Api.Shared.Enums.AssetType)carrier.AssetType,
            Description = carrier.Description
        };

        /// <summary>
        /// Store rows hold AssetType as the API enum type, so the UI value is cast to it. Both
        /// owning ids come from the caller.
        /// </summary>
        public static ExternalAssetData ToDataStoreModel(this ExternalAssetModel carrier, long assetId, long inspectionId) => carrier is null ? null : new ExternalAssetData()
        {
            AssetId = assetId,
            InspectionId = inspectionId,
            AssetType = (Api.Shared.Enums.AssetType)carrier.AssetType,
            Description = carrier.Description
        };

        /// <summary>
        /// Casts the stored API-typed AssetType to the UI enum by numeric value and drops both ids.
        /// </summary>
        public static ExternalAssetModel ToUIModel(this ExternalAssetData carrier) =>
            carrier is null ? null : new ExternalAssetModel
            {
                AssetType = (Models.Enums.AssetType)carrier.AssetType,
                Description = carrier.Description
            };

        /// <summary>
        /// The DTO already uses the API enum type, so AssetType is copied without a cast while the
        /// ids come from the caller.
        /// </summary>
        public static ExternalAssetData ToDataStoreModel(this ExternalAssetDto carrier, long assetId, long inspectionId) => carrier is null ? null : new ExternalAssetData()
        {
            AssetId = assetId,
            InspectionId = inspectionId,
            AssetType = carrier.AssetType,
            Description = carrier.Description
        };
    }
}
