/*
 * Defines a reusable inspection step for an organisation. It sets the step's type, criticality,
 * mandatory flag, comment and photo requirements, and result type, along with who last updated it
 * and when.
 */
using System;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class StepLibraryDto
{
    public long StepLibraryId { get; set; }

    public long OrganisationId { get; set; }

    public bool IsDefault { get; set; }

    public string Description { get; set; }

    public StepType StepType { get; set; }

    public Criticality Criticality { get; set; }

    public bool Mandatory { get; set; }

    /// <summary>
    /// CommentRequirement offers OnFail, Always, Optional and Hide. PhotoRequirement has the first
    /// three of these but no Hide.
    /// </summary>
    public CommentRequirement CommentRequirement { get; set; }

    public PhotoRequirement PhotoRequirement { get; set; }

    public StepResultType ResultType { get; set; }

    public string Name { get; set; }

    public DateTime DateTimeUpdated { get; set; }

    public long UserIdUpdated { get; set; }
}
