namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// The value of one custom field of a ticket.
/// </summary>
public record TicketCustomFieldDto
{
    public long Id { get; set; }
    public string? Value { get; set; }
}
