/*
 * Carries one inspection with its step records nested in full as StepRecordDto objects. Apart from
 * that, it holds the same fields as InspectionDto, which keeps only the record ids.
 */
using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class FullInspectionDto
{
    public long InspectionId { get; set; }

    public long OrganisationId { get; set; }

    public long DriverId { get; set; }

    /// <summary>
    /// Both coordinate properties are reference types and stay null unless set.
    /// </summary>
    public CoordinateDto StartCoordinates { get; set; }

    public CoordinateDto EndCoordinates { get; set; }

    public InspectionStatus InspectionStatus { get; set; }

    public long AssetId { get; set; }

    /// <summary>
    /// An AssetSource value, Fleet (0) or External (1), kept beside AssetId.
    /// </summary>
    public AssetSource AssetSource { get; set; }

    public DateTime DateTimeCompleted { get; set; }

    public DateTime DateTimeCreated { get; set; }

    public DateTime DateTimeRecordReceived { get; set; }

    public string SignaturePath { get; set; }

    /// <summary>
    /// The readings are plain doubles, so an unset reading shows as 0. InspectionResultDto instead
    /// uses nullable readings.
    /// </summary>
    public double EngineHoursReading { get; set; }

    public double HubometerReading { get; set; }

    public double OdometerReading { get; set; }

    /// <summary>
    /// Neither list has an initializer, so each stays null until assigned.
    /// </summary>
    public List<string> MediaPaths { get; set; }

    public string ReportedTo { get; set; }

    public Criticality Criticality { get; set; }

    public long TemplateId { get; set; }

    public string TemplateDescription { get; set; }

    public TemplateType TemplateType { get; set; }

    public List<StepRecordDto> StepRecords { get; set; }
}
