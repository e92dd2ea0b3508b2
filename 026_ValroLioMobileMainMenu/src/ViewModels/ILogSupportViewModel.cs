/*
 * Contract for a support-log form view model: email and message held as ValidatableObject values,
 * a read-only character-count string, an attachment collection, busy and send-enabled flags, and
 * commands to attach, delete, send and cancel.
 */
using CommunityToolkit.Mvvm.Input;
using ValroLio.Mobile.Core.Validation;
using ValroLio.Mobile.Logging.Models;
using System.Collections.ObjectModel;

namespace ValroLio.Mobile.MainMenu.ViewModels;
public interface ILogSupportViewModel
{
    public IRelayCommand AttachCommand { get; }
    public IAsyncRelayCommand CancelCommand { get; }
    public IAsyncRelayCommand SendCommand { get; }
    /// <summary>
    /// Attach is the only synchronous command; delete takes an object argument.
    /// </summary>
    public IAsyncRelayCommand<object> DeleteCommand { get; }

    public ValidatableObject<string> EmailAddress { get; set; }
    public ValidatableObject<string> LogSupportMessage { get; set; }
    public string LogSupportMessageChars { get; }
    public ObservableCollection<AttachmentModel> Attachments { get; set; }

    public bool IsBusy { get; set; }
    public bool CanSend { get; set; }
}
