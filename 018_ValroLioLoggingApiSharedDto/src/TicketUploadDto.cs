using System;

namespace ValroLio.Logging.Api.Shared.Dto;

/// <summary>
/// A simple entity that holds just minimum information needed to upload a ticket.
/// </summary>
public record TicketUploadDto
{
    /// <summary>
    /// Gets or sets the token that can be used to retrieve uploaded files that have been uploaded and connect them to a post.
    /// </summary>
    public string Token { get; set; }

    /// <summary>
    /// Gets or sets the expiration date and time of the token. After that date it won't be possible to upload attachment for that token.
    /// </summary>
    public DateTime ExpiresAt { get; set; }

    /// <summary>
    /// Gets or sets the name of the file that has been uploaded. This field is needed to allow users to overwrite uploads.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Gets or sets the URL for the content.
    /// </summary>
    public string ContentUrl { get; set; }

    /// <summary>
    /// Gets or sets the content type (i.e. MIME type) of the content.
    /// </summary>
    public string ContentType { get; set; }
}
