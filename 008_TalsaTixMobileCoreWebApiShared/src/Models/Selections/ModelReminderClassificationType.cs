namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    /// <summary>
    /// Reminder classification; the Id is the DTO's number as text.
    /// </summary>
    public class ModelReminderClassificationType : ModelBase
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
