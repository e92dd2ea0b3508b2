/*
 * Data record of an inspection result, with many of the same fields as InspectionModel but with
 * Steps as StepResultModel items. It also has IsLocallyCreated and ExternalAssets, and the
 * readings are nullable.
 */
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class InspectionResultModel
    {
        public long Id { get; set; }

        public long AssetId { get; set; }

        public AssetSource AssetSource { get; set; }

        public DateTime DateTimeCompleted { get; set; }

        public DateTime DateTimeCreated { get; set; }

        public long DriverId { get; set; }

        public CoordinateModel EndCoordinates { get; set; }

        /// <summary>
        /// Because these readings are nullable, a missing reading can be told apart from a reading
        /// of 0.
        /// </summary>
        public double? EngineHoursReading { get; set; }

        public double? HuboReadingKm { get; set; }

        public long InspectionId { get; set; }

        public InspectionStatus InspectionStatus { get; set; }

        public bool IsLocallyCreated { get; set; }

        public double? OdoReadingKm { get; set; }

        public long OrganisationId { get; set; }

        public string ReportedTo { get; set; }

        public string SignaturePath { get; set; }

        public CoordinateModel StartCoordinates { get; set; }

        /// <summary>
        /// This stays null until it is assigned and is never initialised to an empty list.
        /// </summary>
        public List<StepResultModel> Steps { get; set; }

        public string TemplateDescription { get; set; }

        public long TemplateId { get; set; }

        public InspectionType TemplateType { get; set; }
        /// <summary>
        /// This holds one ExternalAssetModel, not a collection.
        /// </summary>
        public ExternalAssetModel ExternalAssets { get; set; }
    }
}
