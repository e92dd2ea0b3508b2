/*
 * Carries one inspection with its step records given only as ids. FullInspectionDto holds the same
 * fields with those records nested in full.
 */
using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class InspectionDto
{
    public long InspectionId { get; set; }

    public long OrganisationId { get; set; }

    public long DriverId { get; set; }

    /// <summary>
    /// Holds step record ids, not records; with no initializer it is null until assigned.
    /// </summary>
    public List<long> StepRecords { get; set; }

    public CoordinateDto StartCoordinates { get; set; }

    public CoordinateDto EndCoordinates { get; set; }

    public InspectionStatus InspectionStatus { get; set; }

    public long AssetId { get; set; }

    public AssetSource AssetSource { get; set; }

    public DateTime DateTimeCompleted { get; set; }

    public DateTime DateTimeCreated { get; set; }

    public DateTime DateTimeRecordReceived { get; set; }

    public string SignaturePath { get; set; }

    /// <summary>
    /// Non-nullable readings default to 0.0, so a zero cannot be told apart from a reading never
    /// taken.
    /// </summary>
    public double EngineHoursReading { get; set; }

    public double HubometerReading { get; set; }

    public double OdometerReading { get; set; }

    /// <summary>
    /// MediaPaths has no initializer and is null until assigned.
    /// </summary>
    public List<string> MediaPaths { get; set; }

    public string ReportedTo { get; set; }

    public Criticality Criticality { get; set; }

    public long TemplateId { get; set; }

    public string TemplateDescription { get; set; }

    public TemplateType TemplateType { get; set; }
}
