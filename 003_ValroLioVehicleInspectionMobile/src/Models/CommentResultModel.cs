/*
 * Holds a comment's numeric id, its text and its creation time as a DateTime value.
 */
using System;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class CommentResultModel
    {
        public long CommentId { get; set; }

        public string CommentText { get; set; }

        public DateTime DateTimeCreated { get; set; }
    }
}
