/*
 * Settable data record for a step result. It holds the step's identifiers, sort position,
 * classification and requirement enums, and the result text and type. It also holds completion and
 * creation times, comments, image file names, media objects and media paths.
 */
using System.Text.Json.Serialization;
using ValroLio.VehicleInspection.Api.Shared;
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class StepResultModel
    {
        public CommentRequirement CommentRequirement { get; set; }
        /// <summary>
        /// None of the list properties has an initialiser, so each stays null until it is assigned.
        /// </summary>
        public List<CommentResultModel> CommentResults { get; set; }
        public Criticality Criticality { get; set; }
        public DateTime DateTimeCompleted { get; set; }
        public DateTime DateTimeCreated { get; set; }
        public string Description { get; set; }
        public List<string> ImageFilenames { get; set; }
        public InspectionSection InspectionSection { get; set; }
        public bool Mandatory { get; set; }
        public List<MediaBaseModel> Media { get; set; }
        public List<string> MediaPaths { get; set; }
        public string Name { get; set; }
        public PhotoRequirement PhotoRequirement { get; set; }
        public string ResultText { get; set; }
        public StepResultType ResultType { get; set; }
        /// <summary>
        /// SortOrder reads as zero when it is never set.
        /// </summary>
        public int SortOrder { get; set; }
        public long StepLibraryId { get; set; }
        public long StepRecordId { get; set; }
        public StepType StepType { get; set; }
    }

}
