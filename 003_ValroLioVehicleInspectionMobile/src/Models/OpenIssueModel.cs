/*
 * Data record for one open issue on an asset, tied to a step library entry. It holds criticality,
 * section, status, first and last report dates and drivers, resolution details, media and
 * comments.
 */
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class OpenIssueModel
    {
        public long OpenIssueId { get; set; }
        public long StepLibraryId { get; set; }
        public long OrganisationId { get; set; }
        public long AssetId { get; set; }
        public Criticality Criticality { get; set; }
        public InspectionSection Section { get; set; }
        public OpenIssueStatus Status { get; set; }
        public string JobNumber { get; set; }
        public DateTime FirstReportedDate { get; set; }
        public DateTime LastReportedDate { get; set; }
        public DateTime DateTimeUpdated { get; set; }
        public long FirstReportedByDriverId { get; set; }
        public long LastReportedByDriverId { get; set; }
        /// <summary>
        /// Both resolver ids are non-nullable, so an unresolved issue holds 0 in each.
        /// </summary>
        public long ResolvedByDriverId { get; set; }
        public long ResolvedByUserId { get; set; }
        public string StepName { get; set; }
        public string StepDescription { get; set; }
        /// <summary>
        /// This is a separate count and is not derived from the driver ids.
        /// </summary>
        public int ReportedByCount { get; set; }
        public string ResolutionSignatureFile { get; set; }
        /// <summary>
        /// These three lists are not initialised and stay null unless they are assigned.
        /// </summary>
        public List<string> MediaPaths { get; set; }
        public List<string> ImageFilenames { get; set; }
        public List<OpenIssueCommentModel> Comments { get; set; }
    }
}
