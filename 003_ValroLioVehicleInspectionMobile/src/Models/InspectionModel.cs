/*
 * Plain data record of one inspection, covering driver, asset, template, start and end
 * coordinates, status, readings, criticality and step records. It has no behaviour and raises no
 * change notifications.
 */
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class InspectionModel
    {
        public long InspectionId { get; set; }
        public long OrganisationId { get; set; }

        public long DriverId { get; set; }
        public CoordinateModel StartCoordinates { get; set; }
        public CoordinateModel EndCoordinates { get; set; }
        public InspectionStatus InspectionStatus { get; set; }

        public long AssetId { get; set; }
        public AssetSource AssetSource { get; set; }

        public DateTime DateTimeCompleted { get; set; }
        public DateTime DateTimeCreated { get; set; }
        public DateTime DateTimeRecordReceived { get; set; }

        public string SignaturePath { get; set; }

        /// <summary>
        /// These readings are non-nullable, so an unset reading is 0, unlike the nullable readings
        /// in InspectionResultModel.
        /// </summary>
        public double EngineHoursReading { get; set; }
        public double HubometerReading { get; set; }
        public double OdometerReading { get; set; }

        public string ReportedTo { get; set; }

        public Criticality Criticality { get; set; }

        public long TemplateId { get; set; }
        public string TemplateDescription { get; set; }
        public InspectionType TemplateType { get; set; }

        /// <summary>
        /// This is not initialised, so it stays null until it is assigned.
        /// </summary>
        public List<StepLibraryModel> StepRecords { get; set; }
    }
}
