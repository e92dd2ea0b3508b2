/*
 * Describes an open issue tied to an asset and a step library entry. It holds criticality,
 * section, status, job number, first and last report data, resolver ids, a report count, a
 * signature file, media names and comments.
 */
using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class OpenIssueDto
{
    public long OpenIssueId { get; set; }

    public long StepLibraryId { get; set; }

    public long OrganisationId { get; set; }

    public long AssetId { get; set; }

    public Criticality Criticality { get; set; }

    public InspectionSection Section { get; set; }

    /// <summary>
    /// Status values are Open (0), ApprovalRequired (1) and Resolved (2), so an unset status reads
    /// as Open.
    /// </summary>
    public OpenIssueStatus Status { get; set; }

    public string JobNumber { get; set; }

    public DateTime FirstReportedDate { get; set; }

    public DateTime LastReportedDate { get; set; }

    public DateTime DateTimeUpdated { get; set; }

    public long FirstReportedByDriverId { get; set; }

    public long LastReportedByDriverId { get; set; }

    /// <summary>
    /// Both resolver ids are non-nullable longs, so an issue not yet resolved shows 0 in each.
    /// </summary>
    public long ResolvedByDriverId { get; set; }

    public long ResolvedByUserId { get; set; }

    public string StepName { get; set; }

    public string StepDescription { get; set; }

    /// <summary>
    /// ReportedByCount is an int, independent of the first and last driver ids.
    /// </summary>
    public int ReportedByCount { get; set; }

    public string ResolutionSignatureFile { get; set; }

    public List<string> MediaFiles { get; set; }

    /// <summary>
    /// Each OpenIssueCommentDto here carries its own OpenIssueId as well, which repeats this
    /// issue's id.
    /// </summary>
    public List<OpenIssueCommentDto> CommentResults { get; set; }
}
