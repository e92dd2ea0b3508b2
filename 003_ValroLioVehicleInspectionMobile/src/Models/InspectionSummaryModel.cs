/*
 * Small record of one inspection's ids, template type, status and completion time, without steps,
 * readings or coordinates.
 */
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class InspectionSummaryModel
    {
        public long InspectionId { get; set; }
        public long OrganisationId { get; set; }
        public long AssetId { get; set; }
        public InspectionType TemplateType { get; set; }
        public InspectionStatus InspectionStatus { get; set; }
        public DateTime DateTimeCompleted { get; set; }
    }
}
