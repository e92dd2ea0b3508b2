using System;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Utilities.Platform.UserInteraction
{
    /// <summary>
    /// Dialogs, toasts and haptics shown by the platform. Durations are in milliseconds.
    /// </summary>
    public interface IUserInteraction
    {
        void Vibrate();

        void ToastAlert(string message, int duration = 3000);

        void ToastErrorAlert(string message, int duration = 3000);

        /// <summary>
        /// Shows the message; done runs once the user dismisses it.
        /// </summary>
        void Alert(string message, Action done = null, string title = "", string okButton = "OK");

        Task AlertAsync(string message, string title = "", string okButton = "OK");

        /// <summary>
        /// answer gets true when the user picks okButton.
        /// </summary>
        void Confirm(string message, Action<bool> answer, string title = "", string okButton = "OK", string cancelButton = "Cancel");

        /// <summary>
        /// True when the user picks okButton; onOk runs before the task completes.
        /// </summary>
        Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel", Action onOk = null);

        void OpenLink(string url);
    }
}
