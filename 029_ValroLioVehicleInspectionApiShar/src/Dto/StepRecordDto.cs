/*
 * Records one step as done in one inspection. It copies the step library settings by value and
 * adds result text, timestamps, the user, comments and image file names.
 */
using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class StepRecordDto
{
    public long StepRecordId { get; set; }

    public long StepLibraryId { get; set; }

    public long InspectionId { get; set; }

    public long DriverId { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// SortOrder gives the step's position within its inspection.
    /// </summary>
    public int SortOrder { get; set; }

    public StepType StepType { get; set; }

    public Criticality Criticality { get; set; }

    public bool Mandatory { get; set; }

    public CommentRequirement CommentRequirement { get; set; }

    public PhotoRequirement PhotoRequirement { get; set; }

    public string ResultText { get; set; }

    /// <summary>
    /// ResultType is a StepResultType, while StepType is a separate StepType enum.
    /// </summary>
    public StepResultType ResultType { get; set; }

    public string Name { get; set; }

    public DateTime DateTimeCompleted { get; set; }

    public DateTime DateTimeCreated { get; set; }

    public long UserIdUpdated { get; set; }

    /// <summary>
    /// OpenIssueId is a non-nullable long, so a record with no linked issue holds 0.
    /// </summary>
    public long OpenIssueId { get; set; }

    public string User { get; set; }

    /// <summary>
    /// Comments and ImageFilenames have no initializer and are null until assigned.
    /// </summary>
    public List<StepRecordCommentDto> Comments { get; set; }

    public List<string> ImageFilenames { get; set; }
}
