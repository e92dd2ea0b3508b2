// Stands in for the platform's dialogs, toasts and pop-up menus (IUserInteraction, IDropDown): printed; answers come from the settings.
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;

namespace FleetPlatform
{
    public sealed class UserInteraction : IUserInteraction, IDropDown
    {
        readonly PlatformSettings _settings;
        public UserInteraction(PlatformSettings settings) => _settings = settings;

        void Print(string text) { lock (_settings.Output) _settings.Output.WriteLine(text); }

        public void Vibrate() { }

        public void ToastAlert(string message, int duration = 3000) => Print($"[toast] {message}");

        public void ToastErrorAlert(string message, int duration = 3000) => Print($"[error] {message}");

        public void Alert(string message, Action done = null, string title = "", string okButton = "OK")
        {
            Print($"[alert] {title}: {message} [{okButton}]");
            done?.Invoke();
        }

        public Task AlertAsync(string message, string title = "", string okButton = "OK")
        {
            Alert(message, null, title, okButton);
            return Task.CompletedTask;
        }

        public void Confirm(string message, Action<bool> answer, string title = "", string okButton = "OK", string cancelButton = "Cancel")
        {
            Print($"[confirm] {title}: {message} [{okButton}/{cancelButton}] -> {(_settings.ConfirmAnswer ? okButton : cancelButton)}");
            answer?.Invoke(_settings.ConfirmAnswer);
        }

        public Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel", Action onOk = null)
        {
            Confirm(message, null, title, okButton, cancelButton);
            if (_settings.ConfirmAnswer) onOk?.Invoke();
            return Task.FromResult(_settings.ConfirmAnswer);
        }

        public void OpenLink(string url) => Print($"[link] {url}");

        public void ShowPopup(Dictionary<string, Action> options, object sender)
        {
            var picked = options.Keys.FirstOrDefault(k => string.Equals(k, _settings.DropDownChoice, StringComparison.OrdinalIgnoreCase));
            Print($"[menu] {string.Join(" | ", options.Keys)} -> {picked ?? "(dismissed)"}");
            if (picked != null) options[picked]();
        }
    }
}
