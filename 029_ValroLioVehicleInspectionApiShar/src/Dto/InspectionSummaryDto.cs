/*
 * Summarises an inspection by ids, template type, status and completion time, leaving out steps,
 * readings and media.
 */
using System;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class InspectionSummaryDto
{
    public long InspectionId { get; set; }

    public long OrganisationId { get; set; }

    public long AssetId { get; set; }

    public TemplateType TemplateType { get; set; }

    public InspectionStatus InspectionStatus { get; set; }

    public DateTime DateTimeCompleted { get; set; }
}
