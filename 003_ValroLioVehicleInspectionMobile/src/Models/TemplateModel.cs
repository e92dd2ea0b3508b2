/*
 * Two settable data records: a template with its type, text, single-press-pass flag, required
 * meter readings and step list, and the per-step link that places a library step in a template
 * section at a sort position.
 */
using System.Text.Json.Serialization;
using ValroLio.VehicleInspection.Api.Shared;
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class TemplateModel
    {
        public long TemplateId { get; set; }
        /// <summary>
        /// These initialisers equal the language defaults, so unset values read as zero or false.
        /// </summary>
        public long OrganisationId { get; set; } = 0;
        public bool IsSystemTemplate { get; set; } = false;
        public bool IsDefaultTrailer { get; set; } = false;
        public bool IsDefaultVehicle { get; set; } = false;
        public InspectionType TemplateType { get; set; }
        public string? Description { get; set; }
        public string? SpecialInstructions { get; set; }
        public bool AllowSinglePressPass { get; set; } = false;
        public bool MustTakeOdometerReading { get; set; }
        public bool MustTakeHourMeterReading { get; set; }
        public bool MustTakeHubometerReading { get; set; }
        /// <summary>
        /// Steps has no initialiser and is null until assigned.
        /// </summary>
        public List<TemplateStepLibraryModel> Steps { get; set; }
    }

    public class TemplateStepLibraryModel
    {
        public long StepLibraryId { get; set; }
        public long TemplateId { get; set; }
        public InspectionSection StepLibraryType { get; set; }
        public int SortOrder { get; set; }
    }
}
