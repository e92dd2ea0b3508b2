/*
 * Collects API route strings as constants, grouped one nested class per controller. ControllerName
 * is the controller segment, and each other constant is an action path template with {orgId}-style
 * placeholders that the server and clients must fill alike. Being const, the values are copied
 * into any assembly that uses them, so after a change those callers need rebuilding.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Http;

public class ApiControllerRoutes
{
    public class Full
    {
        public const string ControllerName = "full";

        /// <summary>
        /// inspectionLimit is a path segment, so a client must put the count in the URL itself.
        /// </summary>
        public const string FullInspectionHistoryByAssetId = "fullinspectionhistory/orgId/{orgId}/assetId/{assetId}/inspectionLimit/{inspectionLimit}";
    }

    public class Assets
    {
        public const string ControllerName = "assets";

        /// <summary>
        /// The vehicle and trailer list templates differ only in their first segment.
        /// </summary>
        public const string VehiclesWithInspectionTemplates = "vehicles/orgId/{orgId}/list";

        public const string TrailersWithInspectionTemplates = "trailers/orgId/{orgId}/list";

        public const string VehicleDetailsById = "vehicles/orgId/{orgId}/assetId/{assetId}";
    }

    public class Templates
    {
        public const string ControllerName = "templates";

        /// <summary>
        /// Unlike TemplatesByAssetId and TemplateAssetLinksByOrgId, this template does not start
        /// with a segment of its own.
        /// </summary>
        public const string TemplateById = "orgId/{orgId}/templateId/{templateId}";

        public const string TemplatesByAssetId = "templates/orgId/{orgId}/assetId/{assetId}";

        public const string TemplateAssetLinksByOrgId = "templateassetlinks/orgId/{orgId}";

        /// <summary>
        /// TemplatesByOrgId is a prefix of TemplateById, which appends /templateId/{templateId}.
        /// </summary>
        public const string TemplatesByOrgId = "orgId/{orgId}";
    }

    public class Inspection
    {
        public const string ControllerName = "inspection";

        /// <summary>
        /// InspectionById and InspectionHistoryByDate share the orgId/{orgId} prefix and differ in
        /// the next segment.
        /// </summary>
        public const string InspectionById = "orgId/{orgId}/inspectionId/{inspectionId}";

        public const string LatestInspectionByAssetId = "latest/orgId/{orgId}/assetId/{assetId}";

        /// <summary>
        /// This template has no date segment, so any date range must travel outside the path.
        /// </summary>
        public const string InspectionHistoryByDate = "orgId/{orgId}/assetId/{assetId}";

        /// <summary>
        /// The single-asset and multi-asset last-synced templates share the
        /// lastsynced/orgId/{orgId} start.
        /// </summary>
        public const string LastSyncedInspectionSummaries = "lastsynced/orgId/{orgId}/assetId/{assetId}";

        /// <summary>
        /// It ends in a literal assetIds with no placeholder, so the ids cannot be given in the
        /// path.
        /// </summary>
        public const string LastSyncedInspectionSummariesByAssetIds = "lastsynced/orgId/{orgId}/assetIds";

        /// <summary>
        /// PostInspection has no placeholders, so the organisation and inspection ids are not part
        /// of the path.
        /// </summary>
        public const string PostInspection = "postinspection";
    }

    public class StepLibrary
    {
        public const string ControllerName = "steplibrary";

        /// <summary>
        /// This string is identical to StepLibraryByOrgId, so the two actions can only be told
        /// apart by something other than the path.
        /// </summary>
        public const string StepLibraryByStepIds = "steplibrary/orgId/{orgId}";

        public const string StepLibraryByOrgId = "steplibrary/orgId/{orgId}";
    }

    public class StepRecord
    {
        public const string ControllerName = "steprecord";

        /// <summary>
        /// Like the StepLibrary and Comment routes, this one repeats its controller name as a first
        /// segment.
        /// </summary>
        public const string StepRecordById = "steprecord/orgId/{orgId}/stepRecordId/{stepRecordId}";
    }

    public class Comment
    {
        public const string ControllerName = "comment";

        /// <summary>
        /// The two comment templates differ only in their last id segment, stepRecordId or
        /// openIssueId.
        /// </summary>
        public const string CommentsByStepRecordId = "comment/orgId/{orgId}/stepRecordId/{stepRecordId}";

        public const string CommentsByOpenIssueId = "comment/orgId/{orgId}/openIssueId/{openIssueId}";
    }

    public class MaintenanceSettings
    {
        public const string ControllerName = "maintenancesettings";

        /// <summary>
        /// Each organisation has one settings resource, addressed by orgId alone.
        /// </summary>
        public const string MaintenanceSetting = "maintenancesettings/orgId/{orgId}";
    }

    public class OrganisationFeatures
    {
        public const string ControllerName = "organisationfeatures";

        /// <summary>
        /// Follows the same single-orgId shape as MaintenanceSetting.
        /// </summary>
        public const string OrganisationFeature = "organisationfeatures/orgId/{orgId}";
    }

    public class Media
    {
        public const string ControllerName = "media";

        /// <summary>
        /// PostMedia has no placeholders, so the organisation, entity and file name are not part of
        /// the path.
        /// </summary>
        public const string PostMedia = "postmedia";
    }

    public class OpenIssues
    {
        /// <summary>
        /// This is the only controller name here that is not all lower case.
        /// </summary>
        public const string ControllerName = "OpenIssue";

        public const string OpenIssueByAssetId = "orgId/{orgId}/assetId/{assetId}";

        /// <summary>
        /// Decline and approve are bare literals with no placeholders, so the asset and
        /// organisation ids are not in the path.
        /// </summary>
        public const string DeclineOpenIssueByAssetId = "decline";

        public const string ApproveOpenIssueByAssetId = "approve";
    }
}
