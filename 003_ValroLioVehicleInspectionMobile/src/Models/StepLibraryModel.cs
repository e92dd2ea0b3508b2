/*
 * Flat, settable data record for one inspection step: its record and library identifiers,
 * organisation, classification and requirement enums, result, timestamps, updating user, linked
 * open issue, comments and image file names. It has no behaviour or validation, and every member
 * is a plain auto-property.
 */
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class StepLibraryModel
    {
        public long StepRecordId { get; set; }
        public long StepLibraryId { get; set; }
        public long OrganisationId { get; set; }
        public bool IsDefault { get; set; }
        public string? Description { get; set; }
        public StepType StepType { get; set; }
        public InspectionSection InspectionSection { get; set; }
        public Criticality Criticality { get; set; }
        public bool Mandatory { get; set; }
        public CommentRequirement CommentRequirement { get; set; }
        public PhotoRequirement PhotoRequirement { get; set; }
        public StepResultType ResultType { get; set; }
        public string? Name { get; set; }
        /// <summary>
        /// Any DateTime property that is never assigned reads as DateTime.MinValue.
        /// </summary>
        public DateTime DateTimeUpdated { get; set; }
        public DateTime DateTimeCompleted { get; set; }
        public DateTime DateTimeCreated { get; set; }
        public DateTime DateTimeRecordReceived { get; set; }
        public long UserIdUpdated { get; set; }
        public string? ResultText { get; set; }
        public long OpenIssueId { get; set; }
        public string? User { get; set; }
        /// <summary>
        /// Neither list has an initialiser, so both stay null until something assigns them.
        /// </summary>
        public List<CommentResultModel> Comments { get; set; }
        public List<string> ImageFilenames { get; set; }
    }
}
