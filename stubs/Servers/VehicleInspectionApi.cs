// Stands in for the vehicle inspection API: assets, templates, step library, inspections (stored as posted), step
// records, comments, open issues (raised by failed steps, approved or declined), settings, features and media.
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Api.Shared.Enums;
using R = ValroLio.VehicleInspection.Api.Shared.Http.ApiControllerRoutes;

namespace Servers;

public static class VehicleInspectionApi
{
    private static string P(string controller, string route) => $"{controller}/{route}";

    public static void MapVehicleInspectionApi(this WebApplication app, Store store)
    {
        var d = store.Data;
        var g = store.Gate;
        IResult OkOr404(object? o) => o is null ? Results.NotFound() : Results.Ok(o);

        // Templates come with their steps filled in from the step library.
        TemplateDto Full(TemplateDto t)
        {
            var ids = t.TemplateSteps?.Select(s => s.StepLibraryId).ToHashSet() ?? [];
            t.Steps = d.StepLibrary.Where(s => ids.Contains(s.StepLibraryId)).ToList();
            return t;
        }
        bool HasTemplate(long org, long asset, Func<TemplateDto, bool> isDefault) =>
            d.TemplateAssetLinks.Any(l => l.OrganisationId == org && l.AssetId == asset) || d.Templates.Any(t => t.OrganisationId == org && isDefault(t));

        app.MapGet(P(R.Assets.ControllerName, R.Assets.VehiclesWithInspectionTemplates), (long orgId) =>
            d.Vehicles.Where(v => v.OrganisationId == orgId && HasTemplate(orgId, v.AssetId, t => t.IsDefaultVehicle)).ToList());
        app.MapGet(P(R.Assets.ControllerName, R.Assets.TrailersWithInspectionTemplates), (long orgId) =>
            d.Trailers.Where(v => v.OrganisationId == orgId && HasTemplate(orgId, v.AssetId, t => t.IsDefaultTrailer)).ToList());
        app.MapGet(P(R.Assets.ControllerName, R.Assets.VehicleDetailsById), (long orgId, long assetId) =>
            OkOr404(d.Vehicles.FirstOrDefault(v => v.OrganisationId == orgId && v.AssetId == assetId)));

        // An asset's templates are those linked to it, else the organisation's defaults for its kind.
        app.MapGet(P(R.Templates.ControllerName, R.Templates.TemplatesByAssetId), (long orgId, long assetId) =>
        {
            var linked = d.TemplateAssetLinks.Where(l => l.OrganisationId == orgId && l.AssetId == assetId).Select(l => l.TemplateId).ToHashSet();
            var isTrailer = d.Trailers.Any(t => t.AssetId == assetId);
            var list = d.Templates.Where(t => t.OrganisationId == orgId && (linked.Count > 0
                ? linked.Contains(t.TemplateId) : isTrailer ? t.IsDefaultTrailer : t.IsDefaultVehicle));
            return list.Select(Full).ToList();
        });
        app.MapGet(P(R.Templates.ControllerName, R.Templates.TemplatesByOrgId), (long orgId) =>
            d.Templates.Where(t => t.OrganisationId == orgId).Select(Full).ToList());
        app.MapGet(P(R.Templates.ControllerName, R.Templates.TemplateById), (long orgId, long templateId) =>
            OkOr404(d.Templates.Where(t => t.OrganisationId == orgId && t.TemplateId == templateId).Select(Full).FirstOrDefault()));
        app.MapGet(P(R.Templates.ControllerName, R.Templates.TemplateAssetLinksByOrgId), (long orgId) =>
            d.TemplateAssetLinks.Where(l => l.OrganisationId == orgId).ToList());

        app.MapGet(P(R.StepLibrary.ControllerName, R.StepLibrary.StepLibraryByOrgId), (long orgId) =>
            d.StepLibrary.Where(s => s.OrganisationId == orgId).ToList());
        app.MapPost(P(R.StepLibrary.ControllerName, R.StepLibrary.StepLibraryByStepIds), (long orgId, List<long> ids) =>
            d.StepLibrary.Where(s => s.OrganisationId == orgId && ids.Contains(s.StepLibraryId)).ToList());

        app.MapGet(P(R.MaintenanceSettings.ControllerName, R.MaintenanceSettings.MaintenanceSetting), (long orgId) =>
            OkOr404(d.MaintenanceSettings.FirstOrDefault(m => m.OrganisationId == orgId)));
        app.MapGet(P(R.OrganisationFeatures.ControllerName, R.OrganisationFeatures.OrganisationFeature), (long orgId) =>
            d.OrganisationFeatures.FirstOrDefault(f => f.OrganisationId == orgId) ?? new OrganisationFeaturesDto { OrganisationId = orgId });

        // Inspections.
        List<InspectionResultDto> Of(long org, long asset) { lock (g) return d.Inspections.Where(i => i.OrganisationId == org && i.AssetId == asset).ToList(); }
        static InspectionSummaryDto Summary(InspectionResultDto i) => new()
        {
            InspectionId = i.InspectionId, OrganisationId = i.OrganisationId, AssetId = i.AssetId, TemplateType = i.TemplateType,
            InspectionStatus = i.InspectionStatus, DateTimeCompleted = i.DateTimeCompleted
        };
        static List<InspectionSummaryDto> Synced(IEnumerable<InspectionResultDto> list, SyncDateFilterDto f) =>
            list.Where(i => i.DateTimeCompleted >= f.FromDateUTC && i.DateTimeRecordReceived > f.LastSyncDateUTC).Select(Summary).ToList();

        app.MapGet(P(R.Inspection.ControllerName, R.Inspection.InspectionById), (long orgId, long inspectionId) =>
        {
            lock (g) return OkOr404(d.Inspections.FirstOrDefault(i => i.OrganisationId == orgId && i.InspectionId == inspectionId));
        });
        app.MapGet(P(R.Inspection.ControllerName, R.Inspection.LatestInspectionByAssetId), (long orgId, long assetId) =>
            OkOr404(Of(orgId, assetId).OrderByDescending(i => i.DateTimeCompleted).FirstOrDefault()));
        app.MapPost(P(R.Inspection.ControllerName, R.Inspection.InspectionHistoryByDate), (long orgId, long assetId, DateRangeFilterDto range) =>
            Of(orgId, assetId).Where(i => i.DateTimeCompleted >= range.StartDateUtc && i.DateTimeCompleted <= range.EndDateUtc)
                .OrderByDescending(i => i.DateTimeCompleted).ToList());
        app.MapPost(P(R.Inspection.ControllerName, R.Inspection.LastSyncedInspectionSummaries), (long orgId, long assetId, SyncDateFilterDto range) =>
            Synced(Of(orgId, assetId), range));
        app.MapPost(P(R.Inspection.ControllerName, R.Inspection.LastSyncedInspectionSummariesByAssetIds), (long orgId, LastSyncedInspectionSummaryDto dto) =>
            (dto.ItemDtoList ?? []).SelectMany(item => Synced(Of(orgId, item.AssetId), item.DateRange ?? new SyncDateFilterDto())).ToList());
        app.MapPost(P(R.Inspection.ControllerName, R.Inspection.PostInspection), (InspectionResultDto dto) =>
        {
            lock (g)
            {
                dto.InspectionId = store.NextId();
                dto.DateTimeRecordReceived = DateTime.UtcNow;
                foreach (var step in dto.Steps ?? [])
                {
                    if (step.StepRecordId == 0) step.StepRecordId = store.NextId();
                    foreach (var c in step.CommentResults ?? []) if (c.CommentId == 0) c.CommentId = store.NextId();
                    if (step.ResultType == StepResultType.Fail && dto.AssetSource == AssetSource.Fleet) RaiseIssue(dto, step);
                }
                d.Inspections.Add(dto);
                return dto;
            }
        });

        // A failed step opens an issue for the asset, or is counted again on the one still unresolved.
        void RaiseIssue(InspectionResultDto i, StepResultDto s)
        {
            var issue = d.OpenIssues.FirstOrDefault(o => o.OrganisationId == i.OrganisationId && o.AssetId == i.AssetId
                && o.StepLibraryId == s.StepLibraryId && o.Status != OpenIssueStatus.Resolved);
            if (issue is null)
            {
                d.OpenIssues.Add(issue = new OpenIssueDto
                {
                    OpenIssueId = store.NextId(), StepLibraryId = s.StepLibraryId, OrganisationId = i.OrganisationId, AssetId = i.AssetId,
                    Criticality = s.Criticality, Section = s.InspectionSection, Status = OpenIssueStatus.Open, FirstReportedDate = i.DateTimeCompleted,
                    FirstReportedByDriverId = i.DriverId, StepName = s.Name, StepDescription = s.Description, MediaFiles = [], CommentResults = []
                });
            }
            issue.ReportedByCount++;
            issue.LastReportedDate = i.DateTimeCompleted;
            issue.LastReportedByDriverId = i.DriverId;
            issue.DateTimeUpdated = DateTime.UtcNow;
            issue.MediaFiles.AddRange(s.ImageFilenames ?? []);
            issue.CommentResults.AddRange((s.CommentResults ?? []).Select(c => new OpenIssueCommentDto
            {
                CommentId = c.CommentId, CommentText = c.CommentText, DateTimeUpdated = c.DateTimeCreated, UserIdUpdated = i.DriverId, OpenIssueId = issue.OpenIssueId
            }));
        }

        // Step records are the steps of stored inspections.
        StepRecordDto? StepRecord(long org, long stepRecordId)
        {
            lock (g)
            {
                var i = d.Inspections.FirstOrDefault(i => i.OrganisationId == org && i.Steps?.Any(s => s.StepRecordId == stepRecordId) == true);
                return i is null ? null : ToRecord(i, i.Steps.First(s => s.StepRecordId == stepRecordId));
            }
        }
        StepRecordDto ToRecord(InspectionResultDto i, StepResultDto s) => new()
        {
            StepRecordId = s.StepRecordId, StepLibraryId = s.StepLibraryId, InspectionId = i.InspectionId, DriverId = i.DriverId,
            Description = s.Description, SortOrder = s.SortOrder, StepType = s.StepType, Criticality = s.Criticality, Mandatory = s.Mandatory,
            CommentRequirement = s.CommentRequirement, PhotoRequirement = s.PhotoRequirement, ResultText = s.ResultText, ResultType = s.ResultType,
            Name = s.Name, DateTimeCompleted = s.DateTimeCompleted, DateTimeCreated = s.DateTimeCreated, UserIdUpdated = i.DriverId,
            OpenIssueId = d.OpenIssues.FirstOrDefault(o => o.AssetId == i.AssetId && o.StepLibraryId == s.StepLibraryId && s.ResultType == StepResultType.Fail)?.OpenIssueId ?? 0,
            ImageFilenames = s.ImageFilenames ?? [],
            Comments = (s.CommentResults ?? []).Select(c => new StepRecordCommentDto
            {
                CommentId = c.CommentId, CommentText = c.CommentText, DateTimeUpdated = c.DateTimeCreated, UserIdUpdated = i.DriverId, StepRecordId = s.StepRecordId
            }).ToList()
        };
        app.MapGet(P(R.StepRecord.ControllerName, R.StepRecord.StepRecordById), (long orgId, long stepRecordId) => OkOr404(StepRecord(orgId, stepRecordId)));
        app.MapGet(P(R.Comment.ControllerName, R.Comment.CommentsByStepRecordId), (long orgId, long stepRecordId) =>
            OkOr404(StepRecord(orgId, stepRecordId)?.Comments));
        app.MapGet(P(R.Comment.ControllerName, R.Comment.CommentsByOpenIssueId), (long orgId, long openIssueId) =>
        {
            lock (g) return OkOr404(d.OpenIssues.FirstOrDefault(o => o.OrganisationId == orgId && o.OpenIssueId == openIssueId)?.CommentResults.ToList());
        });

        app.MapGet(P(R.Full.ControllerName, R.Full.FullInspectionHistoryByAssetId), (long orgId, long assetId, int inspectionLimit) =>
        {
            lock (g)
                return Of(orgId, assetId).OrderByDescending(i => i.DateTimeCompleted).Take(inspectionLimit).Select(i => new FullInspectionDto
                {
                    InspectionId = i.InspectionId, OrganisationId = i.OrganisationId, DriverId = i.DriverId, StartCoordinates = i.StartCoordinates,
                    EndCoordinates = i.EndCoordinates, InspectionStatus = i.InspectionStatus, AssetId = i.AssetId, AssetSource = i.AssetSource,
                    DateTimeCompleted = i.DateTimeCompleted, DateTimeCreated = i.DateTimeCreated, DateTimeRecordReceived = i.DateTimeRecordReceived,
                    SignaturePath = i.SignaturePath, EngineHoursReading = i.EngineHoursReading ?? 0, HubometerReading = i.HuboReadingKm ?? 0,
                    OdometerReading = i.OdoReadingKm ?? 0, MediaPaths = i.MediaPaths, ReportedTo = i.ReportedTo, Criticality = i.Criticality,
                    TemplateId = i.TemplateId, TemplateDescription = i.TemplateDescription, TemplateType = i.TemplateType,
                    StepRecords = (i.Steps ?? []).Select(s => ToRecord(i, s)).ToList()
                }).ToList();
        });

        // Open issues still waiting on a driver (not resolved); approve resolves one, decline opens it again.
        app.MapGet(P(R.OpenIssues.ControllerName, R.OpenIssues.OpenIssueByAssetId), (long orgId, long assetId) =>
        {
            lock (g) return d.OpenIssues.Where(o => o.OrganisationId == orgId && o.AssetId == assetId && o.Status != OpenIssueStatus.Resolved).ToList();
        });
        // A test can have approvals and declines refused (409 Conflict) while it tries the app's error path.
        var refuseDecisions = false;
        app.MapPut("stand-in/refuse-decisions/{refuse:bool}", (bool refuse) => refuseDecisions = refuse);
        IResult Decide(OpenIssueDto body, OpenIssueStatus status)
        {
            lock (g)
            {
                if (refuseDecisions) return Results.Conflict();
                var issue = d.OpenIssues.FirstOrDefault(o => o.OpenIssueId == body.OpenIssueId && o.OrganisationId == body.OrganisationId);
                if (issue is null) return Results.NotFound();
                issue.Status = status;
                issue.DateTimeUpdated = DateTime.UtcNow;
                if (status == OpenIssueStatus.Resolved) issue.ResolvedByDriverId = body.ResolvedByDriverId;
                if (body.ResolutionSignatureFile is not null) issue.ResolutionSignatureFile = body.ResolutionSignatureFile;
                foreach (var c in body.CommentResults ?? [])
                    if (!issue.CommentResults.Any(x => x.CommentId == c.CommentId && c.CommentId != 0))
                    {
                        if (c.CommentId == 0) c.CommentId = store.NextId();
                        c.OpenIssueId = issue.OpenIssueId;
                        issue.CommentResults.Add(c);
                    }
                issue.MediaFiles.AddRange((body.MediaFiles ?? []).Except(issue.MediaFiles).ToList());
                return Results.Ok(issue);
            }
        }
        app.MapPut(P(R.OpenIssues.ControllerName, R.OpenIssues.ApproveOpenIssueByAssetId), (OpenIssueDto body) => Decide(body, OpenIssueStatus.Resolved));
        app.MapPut(P(R.OpenIssues.ControllerName, R.OpenIssues.DeclineOpenIssueByAssetId), (OpenIssueDto body) => Decide(body, OpenIssueStatus.Open));

        // Media go into the media bucket; the key comes back.
        app.MapPost(P(R.Media.ControllerName, R.Media.PostMedia), (MediaBaseDto m) =>
        {
            var key = $"{m.OrganisationId}/{m.Entity}/{m.EntityId}/{(m.IsThumbnail ? "thumb_" : "")}{Path.GetFileName(m.FileName)}";
            store.Objects[$"{Store.MediaBucket}/{key}"] = m.MediaFile ?? [];
            return new MediaResultDto { S3key = key };
        });
    }
}
