/*
 * Holds one stored comment's text, together with the time and the user id of its last update.
 */
using System;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class CommentDto
{
    public long CommentId { get; set; }

    public string CommentText { get; set; }

    public DateTime DateTimeUpdated { get; set; }

    public long UserIdUpdated { get; set; }
}
