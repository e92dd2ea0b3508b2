namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// A ticket as read back: the fields it was created with and its id.
/// </summary>
public record TicketGetDto : TicketCreateDto
{
    public long Id { get; set; }
}
