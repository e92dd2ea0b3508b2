/*
 * Reminder classification: a string id, a description and a category held as a raw byte that is
 * not typed to any enum.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Reminder
{
    [Serializable]
    public class DtoReminderClassification : DtoBase
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public byte Category { get; set; }
    }
}
