namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// A support case to create.
/// </summary>
public record CaseDto
{
    public string Subject { get; set; }
    public string? Description { get; set; }
    public string SuppliedEmail { get; set; }
    public string SuppliedName { get; set; }
}
