/*
 * Shapes an inspection as a result: StepResultDto steps, nullable meter readings, an optional
 * ExternalAssetDto and linked asset descriptions.
 */
using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class InspectionResultDto
{
    public long AssetId { get; set; }

    public AssetSource AssetSource { get; set; }

    public Criticality Criticality { get; set; }

    public DateTime DateTimeCompleted { get; set; }

    public DateTime DateTimeCreated { get; set; }

    public DateTime DateTimeRecordReceived { get; set; }

    public long DriverId { get; set; }

    public CoordinateDto EndCoordinates { get; set; }

    /// <summary>
    /// Nullable readings let a missing value stay null rather than 0, unlike the doubles in
    /// InspectionDto.
    /// </summary>
    public double? EngineHoursReading { get; set; }

    /// <summary>
    /// The names differ from HubometerReading and OdometerReading in the other inspection DTOs, so
    /// any mapping must pair them by hand.
    /// </summary>
    public double? HuboReadingKm { get; set; }

    public long InspectionId { get; set; }

    public InspectionStatus InspectionStatus { get; set; }

    public List<string> MediaPaths { get; set; }

    public double? OdoReadingKm { get; set; }

    public long OrganisationId { get; set; }

    public string ReportedTo { get; set; }

    public string SignaturePath { get; set; }

    public CoordinateDto StartCoordinates { get; set; }

    public List<StepResultDto> Steps { get; set; }

    public string TemplateDescription { get; set; }

    public long TemplateId { get; set; }

    public TemplateType TemplateType { get; set; }

    /// <summary>
    /// ExternalAsset is a reference and is null unless set.
    /// </summary>
    public ExternalAssetDto ExternalAsset { get; set; }

    /// <summary>
    /// LinkedAssetDesc starts as an empty list, so callers can add to it without a null check.
    /// MediaPaths and Steps start as null.
    /// </summary>
    public List<string> LinkedAssetDesc { get; set; } = new List<string>();
}
