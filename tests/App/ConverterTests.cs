/*
 * Exercises the conversion extension methods that carry inspection, open-issue and vehicle data
 * between server DTOs, stored records, screen models and upload DTOs. Each case chains conversions
 * in both directions and checks three things: ids, numbers and strings survive; enums keep the
 * same member on each side; and dates come back marked as UTC. A second test builds a step result
 * from a checklist row whose step is absent from the given library list, and takes its sort order
 * from the template step list.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Models;
using Xunit;
using Api = ValroLio.VehicleInspection.Api.Shared.Enums;
using Vi = ValroLio.VehicleInspection.Mobile.Enums;

namespace Tests.App;

public class ConverterTests
{
    [Fact]
    public void DtoDataAndModelConvertersKeepValuesEnumNumbersAndUtcDates()
    {
        // Unspecified kind is chosen so the round trip must still end with a UTC-marked date. The
        // completed-time check passes on ticks alone, because DateTime equality ignores Kind.
        var local = new DateTime(2024, 2, 3, 14, 5, 0, DateTimeKind.Unspecified);

        // Inspection: server result -> store -> screen model -> upload.
        var inspectionDto = new InspectionResultDto
        {
            InspectionId = 41, OrganisationId = 5, DriverId = 7, AssetId = 9, AssetSource = Api.AssetSource.External,
            InspectionStatus = Api.InspectionStatus.PendingMajor, TemplateType = (Api.TemplateType)2, TemplateId = 3, TemplateDescription = "Pre trip",
            DateTimeCreated = local, DateTimeCompleted = local.AddMinutes(20), OdoReadingKm = 1200.5, SignaturePath = "sig.svg",
            StartCoordinates = new CoordinateDto { Latitude = 51.5, Longitude = -0.1 },
            ExternalAsset = new ExternalAssetDto { Description = "Hired van" },
            Steps = [new StepResultDto { StepLibraryId = 11, Name = "Tyres", ResultType = Api.StepResultType.Fail, Criticality = Api.Criticality.Major,
                InspectionSection = Api.InspectionSection.Outside, DateTimeCreated = local, CommentResults = [new CommentResultDto { CommentId = 1, CommentText = "Worn", DateTimeCreated = local }] }],
        };
        // Two hops: DTO to stored record, then stored record to screen model. A field dropped at
        // either hop fails the tuple check below.
        var inspection = inspectionDto.ToDataStoreModel().ToUIModel();
        // Tuples compare element by element, so one assertion covers several fields. The L
        // suffixes make the expected tuple's element types match the long ids, otherwise the two
        // tuples would differ in type.
        Assert.Equal((41L, 5L, 9L, Vi.AssetSource.External, Vi.InspectionStatus.PendingMajor, 1200.5, "sig.svg"),
            (inspection.InspectionId, inspection.OrganisationId, inspection.AssetId, inspection.AssetSource, inspection.InspectionStatus, inspection.OdoReadingKm.Value, inspection.SignaturePath));
        Assert.Equal(DateTimeKind.Utc, inspection.DateTimeCreated.Kind);
        Assert.Equal(local.AddMinutes(20), inspection.DateTimeCompleted);
        Assert.Equal((51.5, -0.1), (inspection.StartCoordinates.Latitude, inspection.StartCoordinates.Longitude));
        Assert.Equal("Hired van", inspection.ExternalAssets.Description);
        // Assert.Single returns the only element and fails on zero or several, so it checks the
        // count and extracts the step in one call.
        var step = Assert.Single(inspection.Steps);
        Assert.Equal((Vi.StepResultType.Fail, Vi.Criticality.Major, Vi.InspectionSection.Outside, "Worn"),
            (step.ResultType, step.Criticality, step.InspectionSection, Assert.Single(step.CommentResults).CommentText));
        // Converting back for upload must map each enum to the matching API member, including the
        // cast template type, which passes through unchanged.
        var upload = inspection.ToDtoModel();
        Assert.Equal((Api.InspectionStatus.PendingMajor, Api.AssetSource.External, (Api.TemplateType)2, Api.StepResultType.Fail),
            (upload.InspectionStatus, upload.AssetSource, upload.TemplateType, upload.Steps[0].ResultType));

        // Open issue with comments: server -> store -> screen model -> upload.
        var issueDto = new OpenIssueDto
        {
            OpenIssueId = 300, AssetId = 9, OrganisationId = 5, StepName = "Brakes", Status = Api.OpenIssueStatus.ApprovalRequired,
            Criticality = Api.Criticality.Critical, DateTimeUpdated = local, MediaFiles = ["a.jpg"],
            CommentResults = [new OpenIssueCommentDto { CommentId = 2, OpenIssueId = 300, CommentText = "Pads replaced", DateTimeUpdated = local }],
        };
        // Same two hops as the inspection. Comments and media paths are lists renamed between
        // layers (CommentResults to Comments, MediaFiles to MediaPaths).
        var issue = issueDto.ToDataStoreModel().ToUIModel();
        Assert.Equal((Vi.OpenIssueStatus.ApprovalRequired, Vi.Criticality.Critical, "Brakes", "a.jpg"), (issue.Status, issue.Criticality, issue.StepName, Assert.Single(issue.MediaPaths)));
        Assert.Equal(("Pads replaced", DateTimeKind.Utc), (Assert.Single(issue.Comments).CommentText, issue.DateTimeUpdated.Kind));
        // Changed on the screen model before upload, so the assertions show that the edit, not the
        // original ApprovalRequired, reaches both the upload DTO and the stored record.
        issue.Status = Vi.OpenIssueStatus.Resolved;
        var issueUpload = issue.ToDtoModel();
        Assert.Equal((Api.OpenIssueStatus.Resolved, "Pads replaced"), (issueUpload.Status, issueUpload.CommentResults[0].CommentText));
        Assert.Equal(Vi.OpenIssueStatus.Resolved, issue.ToDataStoreModel().Status);

        // Vehicle: server -> store -> screen model -> list row; empty input gives empty lists.
        var vehicle = new VehicleDto { AssetId = 9, Description = "Van", RegistrationNumber = "AB12 CDE", FleetNumber = "F1", OrganisationId = 5 }
            .ToDataStoreModel().ToUIModel();
        // The title joins description and registration with " - ", and the fleet number becomes
        // the subtitle.
        var row = vehicle.ToImageListItem();
        Assert.Equal((9L, "Van - AB12 CDE", "F1"), (row.Id, row.Title, row.Subtitle));
        // The cast gives the null receiver an element type so the extension resolves. The
        // conversion must return an empty collection rather than throw.
        Assert.Empty(((List<OpenIssueDto>)null).ToDataStoreModelCollection());
        Assert.Empty(new List<VehicleDto>().ToDataStoreModelCollection());
    }

    [Fact]
    public void AChecklistRowMissingFromTheStepLibraryStillGivesItsStepResult()
    {
        // A failed check row for step 11. The library model is built inline, not taken from a step
        // library list.
        var row = new CheckListItemModel(new StepLibraryModel { StepLibraryId = 11, Name = "Tyres" }) { Status = CheckStatus.Failed };

        // The empty first list means no library entry exists for step 11. The template step still
        // supplies SortOrder 3, and a Failed row becomes a Fail result.
        var result = row.ToStepResultModel([], [new TemplateStepLibraryModel { StepLibraryId = 11, SortOrder = 3 }], 5);

        Assert.Equal((11L, Vi.StepResultType.Fail, 3), (result.StepLibraryId, result.ResultType, result.SortOrder));
    }
}
