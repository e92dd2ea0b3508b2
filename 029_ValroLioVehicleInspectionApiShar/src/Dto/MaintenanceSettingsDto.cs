using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

/// <summary>
/// This holds the organisation-wide rules, one record for each OrganisationId.
/// </summary>
public class MaintenanceSettingsDto
{
    /// <summary>
    /// Organisation ID
    /// </summary>
    public long OrganisationId { get; set; }

    public bool ResolveOnMaintenanceStatus { get; set; }

    public bool ResolveOnMobile { get; set; }

    public bool ResolveByInspection { get; set; }

    /// <summary>
    /// Bools default to false, so an omitted flag turns its rule off.
    /// </summary>
    public bool ApprovePreviousRepairs { get; set; }

    /// <summary>
    /// Enforce a comment on inspection results
    /// </summary>
    public CommentRequirement CommentRequirement { get; set; }

    /// <summary>
    /// Enforce a photo on inspection results
    /// </summary>
    public PhotoRequirement PhotoRequirement { get; set; }

    /// <summary>
    /// Require signature on inspection
    /// </summary>
    public bool RequireSignature { get; set; }

    /// <summary>
    /// Report to supervisor
    /// </summary>
    public bool ReportToSupervisor { get; set; }

    /// <summary>
    /// Inspection history period
    /// </summary>
    public InspectionHistoryPeriod InspectionHistoryPeriod { get; set; }

    /// <summary>
    /// This is off by default, like the other bool flags.
    /// </summary>
    public bool AddUnmanagedAssets { get; set; }
}
