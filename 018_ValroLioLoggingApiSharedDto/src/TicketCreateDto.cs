using System;
using System.Collections.Generic;
using ValroLio.Logging.Api.Shared.Enums;

namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// A simple entity that holds just minimum information needed to create a ticket.
/// </summary>
public record TicketCreateDto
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
    /// Gets or sets the name of the requester.
    /// </summary>
    public string? RequesterName { get; set; }

    /// <summary>
    /// Gets or sets the email of the requester.
    /// </summary>
    public string? RequesterEmail { get; set; }

    /// <summary>
    /// Gets or sets the external ID of the requester.
    /// </summary>
    public string? ExternalId { get; set; }

    /// <summary>
    /// Gets or sets the creation date and time of the ticket.
    /// </summary>
    public DateTime CreatedAt { get; set; }

    /// <summary>
    /// Gets or sets the type of the ticket.
    /// </summary>
    public TicketType Type { get; set; }

    /// <summary>
    /// Gets or sets the priority of the ticket.
    /// </summary>
    public TicketPriority Priority { get; set; }

    /// <summary>
    /// Gets or sets the collection of custom fields for the ticket.
    /// </summary>
    public IReadOnlyList<TicketCustomFieldDto> CustomFieldCollection { get; set; }

    /// <summary>
    /// Gets or sets the list of attachment tokens for the ticket.
    /// </summary>
    public List<string> AttachmentTokens { get; set; }

    /// <summary>
    /// Initializes a new instance of TicketCreateDto.
    /// </summary>
    public TicketCreateDto()
    {
        // The time is taken in UTC when the object is built. When System.Text.Json fills this
        // record and the payload has no CreatedAt, the value is the moment of deserialization.
        CreatedAt = DateTime.UtcNow;
        // Type and Priority fall back to Problem and Normal when the payload omits them.
        Type = TicketType.Problem;
        Priority = TicketPriority.Normal;
        // Both lists start empty so they can be enumerated without null checks. They are null only
        // if the payload sends an explicit null.
        CustomFieldCollection = [];
        AttachmentTokens = [];
    }
}
