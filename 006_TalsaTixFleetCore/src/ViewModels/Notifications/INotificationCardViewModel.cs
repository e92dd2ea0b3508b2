/*
 * Exposes one read-only card title string.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Notifications
{
    public interface INotificationCardViewModel
    {
        string SuggestedCardTitle { get; }
    }
}
