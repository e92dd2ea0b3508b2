/*
 * Defines an inspection template: type, default and system flags, instructions, single-press pass
 * and required meter readings. Steps are held twice: as TemplateStepLibraryDto links carrying
 * order and section, and as full StepLibraryDto entries.
 */
using System.Collections.Generic;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class TemplateDto
{
    public long TemplateId { get; set; }

    public long OrganisationId { get; set; }

    public bool IsSystemTemplate { get; set; }

    public bool IsDefaultVehicle { get; set; }

    public bool IsDefaultTrailer { get; set; }

    public TemplateType TemplateType { get; set; }

    public string Description { get; set; }

    public string SpecialInstructions { get; set; }

    public bool AllowSinglePressPass { get; set; }

    /// <summary>
    /// These three flags each mark one meter reading as required for inspections made from this
    /// template.
    /// </summary>
    public bool MustTakeOdometerReading { get; set; }

    public bool MustTakeHourMeterReading { get; set; }

    public bool MustTakeHubometerReading { get; set; }

    /// <summary>
    /// TemplateSteps and Steps are independent lists; nothing here keeps their StepLibraryIds
    /// matched.
    /// </summary>
    public List<TemplateStepLibraryDto> TemplateSteps { get; set; }

    public List<StepLibraryDto> Steps { get; set; }
}

/// <summary>
/// Places a step library entry in a template by id, with a SortOrder and an InspectionSection.
/// </summary>
public class TemplateStepLibraryDto
{
    public long StepLibraryId { get; set; }

    public int SortOrder { get; set; }

    public InspectionSection Section { get; set; }
}
