using System.Collections.Generic;

namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// A simple entity that holds just minimum information needed to update a ticket.
/// </summary>
public record TicketUpdateDto
{
    /// <summary>
    /// Gets or sets the subject of the ticket.
    /// </summary>
    public string Subject { get; set; }

    /// <summary>
    /// Gets or sets the description of the ticket.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Gets or sets the collection of custom fields for the ticket.
    /// </summary>
    public IReadOnlyList<TicketCustomFieldDto> CustomFieldCollection { get; set; }

    /// <summary>
    /// Initializes a new instance of TicketUpdateDto.
    /// </summary>
    public TicketUpdateDto()
    {
        // A payload without custom fields gives an empty list, not null. Subject and Description
        // get no default.
        CustomFieldCollection = [];
    }
}
