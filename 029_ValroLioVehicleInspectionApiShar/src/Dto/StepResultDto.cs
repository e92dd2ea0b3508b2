/*
 * Presents one step's result, with its section, comments, media paths, image names and the step
 * settings copied from the library.
 */
using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class StepResultDto
{
    public long StepRecordId { get; set; }

    public long StepLibraryId { get; set; }

    public string ResultText { get; set; }

    public StepResultType ResultType { get; set; }

    /// <summary>
    /// InspectionSection comes from the template link, not from StepLibraryDto, which has no
    /// section.
    /// </summary>
    public InspectionSection InspectionSection { get; set; }

    public DateTime DateTimeCompleted { get; set; }

    public DateTime DateTimeCreated { get; set; }

    /// <summary>
    /// Each CommentResultDto carries a Source (Web or Mobile) in place of the updating user.
    /// </summary>
    public List<CommentResultDto> CommentResults { get; set; }

    /// <summary>
    /// MediaPaths and ImageFilenames are separate string lists, and both stay null unless set.
    /// </summary>
    public List<string> MediaPaths { get; set; }

    public List<string> ImageFilenames { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public int SortOrder { get; set; }

    public StepType StepType { get; set; }

    public Criticality Criticality { get; set; }

    public bool Mandatory { get; set; }

    public CommentRequirement CommentRequirement { get; set; }

    public PhotoRequirement PhotoRequirement { get; set; }
}
