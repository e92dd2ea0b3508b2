using System;

namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// Represents a file attachment for a ticket.
/// </summary>
public record TicketAttachmentDto
{
    /// <summary>
    /// Gets or sets the file name of the attachment.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Gets or sets the Base64-encoded content of the attachment.
    /// </summary>
    public string Base64Data { get; set; }

    /// <summary>
    /// Initializes a new instance of TicketAttachmentDto.
    /// </summary>
    public TicketAttachmentDto() { }

    /// <summary>
    /// Initializes a new instance of TicketAttachmentDto with byte data.
    /// </summary>
    /// <param name="fileName">The file name of the attachment.</param>
    /// <param name="data">The byte content of the attachment.</param>
    public TicketAttachmentDto(string fileName, byte[] data)
    {
        FileName = fileName;
        // Convert.ToBase64String throws on null data and turns every 3 bytes into 4 characters,
        // padding the last group. A 10-byte file becomes 16 characters.
        Base64Data = Convert.ToBase64String(data);
    }
}
