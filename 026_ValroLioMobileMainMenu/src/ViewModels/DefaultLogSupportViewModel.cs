/*
 * Backs a modal form for filing a support ticket: the user enters an email address and a message,
 * picks photo or video attachments, and sends them to a logging service that creates a case.
 * Validation callbacks on the two text fields and the CanSend flag all feed the Send command's
 * can-execute check, so the button updates whenever either changes. Send asks for consent, builds
 * the case from the selected account's driver profile, shows a result popup, then clears the form
 * and closes the modal. Clear rebuilds the validators, so each reset returns the same starting
 * state the constructor sets up.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.Validation;
using ValroLio.Mobile.Core.Validation.Rules;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Logging.Models;
using ValroLio.Mobile.Logging.Services.SalesForce;
using System.Collections.ObjectModel;

namespace ValroLio.Mobile.MainMenu.ViewModels
{
    public partial class DefaultLogSupportViewModel : ObservableObject, ILogSupportViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IMediaPicker _mediaPicker;
        private readonly ISalesForceLoggingService _loggingService;
        private readonly IPopupService _popupService;
        private readonly ILanguageService _languageService;
        private readonly IUserAccountInfo _userAccountInfo;
        private readonly ILogger<DefaultLogSupportViewModel> _logger;

        /// <summary>
        /// Files the user picked; Delete removes entries from here and Send merges this list with
        /// AdditionalAttachments.
        /// </summary>
        private ObservableCollection<AttachmentModel> _attachments = new ObservableCollection<AttachmentModel>();

        public DefaultLogSupportViewModel(INavigationService navigationService,
                                               IMediaPicker mediaPicker,
                                               ISalesForceLoggingService loggingService,
                                               IPopupService popupService,
                                               ILanguageService languageService,
                                               IUserAccountInfo userAccountInfo,
                                               ILogger<DefaultLogSupportViewModel> logger)
        {
            _navigationService = navigationService;
            _mediaPicker = mediaPicker;
            _loggingService = loggingService;
            _popupService = popupService;
            _languageService = languageService;
            _userAccountInfo = userAccountInfo;
            _logger = logger;
            // EmailAddress and LogSupportMessage are null until SetupValidation assigns them, so
            // it has to run before anything reads them.
            SetupValidation();
            AdditionalAttachments = new List<AttachmentModel>();
        }

        public ObservableCollection<AttachmentModel> Attachments
        {
            get => _attachments;
            set => SetProperty(ref _attachments, value);
        }

        public ValidatableObject<string> EmailAddress { get; set; } = null!;

        public ValidatableObject<string> LogSupportMessage { get; set; } = null!;

        /// <summary>
        /// Extra files that are not in the picked list; Send appends them to the case and Clear
        /// empties them, and OnSubmit runs early enough for an override to fill them.
        /// </summary>
        public List<AttachmentModel> AdditionalAttachments { get; set; } = null!;

        public string AdditionalInfo { get; set; } = null!;

        /// <summary>
        /// Counter text for the message box, e.g. a five-letter message gives "5/500"; the
        /// LogSupportMessage callback raises its change notification.
        /// </summary>
        public string LogSupportMessageChars
        {
            get
            {
                if (string.IsNullOrEmpty(LogSupportMessage.Value))
                {
                    return "0/500";
                }

                return $"{LogSupportMessage.Value.Length}/500";
            }
        }

        [ObservableProperty]
        private bool _isBusy;

        [ObservableProperty]
        private bool _canSend;

        [RelayCommand]
        private async Task Cancel()
        {
            Clear();
            await _navigationService.PopModalAsync();
        }

        public bool CanExecuteSend()
        {
            // Validate runs here so the message's IsValid matches the current text each time the
            // command is re-checked; the email is not revalidated at this point.
            LogSupportMessage.Validate();
            return EmailAddress.IsValid && LogSupportMessage.IsValid && CanSend;
        }

        [RelayCommand(CanExecute = nameof(CanExecuteSend))]
        private async Task Send()
        {
            // Clearing CanSend first disables the command while the consent popup is open, so a
            // second tap cannot start another submission.
            CanSend = false;

            var confirmation = await _popupService.Confirmation(_languageService.Translate("By clicking Confirm, you give Tellarel permission to collect diagnostic and performance data related to your account and application to assist in solving your reported issue."),
                                                                _languageService.Translate("Log a support ticket"), _languageService.Translate("Confirm"), _languageService.Translate("Cancel"), true);

            // Declining returns before the try block, so the finally step is skipped: the form
            // keeps its content and the modal stays open.
            if (confirmation != ConfirmationResult.Confirmed)
            {
                CanSend = true;
                return;
            }

            try
            {
                IsBusy = true;

                await OnSubmit();

                // With no selected account or no driver profile, every identity argument below is
                // passed as null.
                var driverProfile = _userAccountInfo.SelectedAccount?.DriverProfile;

                var attachments = Attachments.ToList();
                attachments.AddRange(AdditionalAttachments);

                // AdditionalInfo is joined straight onto the message text with no separator.
                var response = await _loggingService.CreateCaseWithAttachmentsAsync(driverProfile?.OrganisationId.ToString(), driverProfile?.OrganisationName, driverProfile?.DriverId.ToString(), driverProfile?.FirstName,
                                                                                    driverProfile?.LastName, EmailAddress.Value, LogSupportMessage.Value + AdditionalInfo, attachments);

                IsBusy = false;

                // A null or empty response counts as failure; any other string counts as success.
                var message = string.IsNullOrEmpty(response) ? _languageService.Translate("We are unable to process your request. Please check your connection and try again.")
                                                             : _languageService.Translate("Thank you for reaching out. Your request was received and will be reviewed as soon as possible.");

                await _popupService.Alert(message, "", "", "Close", true);
            }
            catch (Exception ex)
            {
                _logger.LogError("Create Support Ticket Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                IsBusy = false;

                await _popupService.Alert(_languageService.Translate("We are unable to process your request. Please check your connection and try again."), "", "", "Close", true);
            }
            finally
            {
                // Runs after both success and failure, so once consent is given the form is reset
                // and the modal closed.
                Clear();
                await _navigationService.PopModalAsync();
            }
        }

        /// <summary>
        /// Hook for subclasses, awaited inside the try block before the case is built, so an
        /// exception from an override is reported like a failed send.
        /// </summary>
        protected virtual async Task OnSubmit()
        {
            await Task.CompletedTask;
        }

        [RelayCommand]
        private void Attach() => UploadAttachment();

        [RelayCommand]
        private async Task Delete(object obj)
        {
            var confirmation = await _popupService.Confirmation(_languageService.Translate("Are you sure you want to remove the file?"),
                                                                _languageService.Translate("Log a support ticket"), _languageService.Translate("Yes"), _languageService.Translate("No"), true);

            // The file is removed only after confirmation, and only when the bound object is an
            // AttachmentModel.
            if (confirmation != ConfirmationResult.Confirmed)
            {
                return;
            }

            if (obj is AttachmentModel attachmentModel)
            {
                Attachments.Remove(attachmentModel);
            }
        }

        private async void UploadAttachment()
        {
            var photo = _languageService.Translate("Photo");
            var video = _languageService.Translate("Video");

            // The action sheet returns the chosen button's text, so the result is compared with
            // the translated labels; Cancel or dismissal matches neither and nothing happens.
            var result = await Shell.Current.DisplayActionSheet(_languageService.Translate("What do you want to attach?"), _languageService.Translate("Cancel"), null, photo, video);

            if (result is not null && (result == photo || result == video))
            {
                try
                {
                    var file = result == photo ? await _mediaPicker.PickPhotoAsync() : await _mediaPicker.PickVideoAsync();

                    if (file is not null)
                    {
                        using var sourceStream = await file.OpenReadAsync();

                        var fileData = new byte[sourceStream.Length];
                        // The buffer is sized from the stream length and read until it is full.
                        await sourceStream.ReadExactlyAsync(fileData);

                        // The limit is in bytes: 14,999,999 is accepted, while 15,000,000 or more
                        // shows the too-large alert instead.
                        if (fileData.Length < 15000000)
                        {
                            Attachments.Add(new AttachmentModel(Path.GetFileName(file.FileName), fileData));
                        }
                        else
                        {
                            //Hack to workaround pop ups occasionally not displaying if a system Action Sheet has just been closed
                            await Task.Delay(200);

                            await _popupService.Alert(_languageService.Translate("The file is too large to upload. Please resize and try again."), "", "", "Close", true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Picker and read failures are only logged; the user sees no message.
                    _logger.LogError("Add Attachment Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                }
            }
        }

        private void Clear()
        {
            Attachments.Clear();
            AdditionalAttachments.Clear();
            AdditionalInfo = string.Empty;
            SetupValidation();
        }

        private void SetupValidation()
        {
            // Each call replaces both objects with new ones, dropping any entered text; their
            // callbacks make the Send command re-check CanExecuteSend.
            EmailAddress = new ValidatableObject<string>(() => { SendCommand.NotifyCanExecuteChanged(); }, true);
            LogSupportMessage = new ValidatableObject<string>(() =>
            {
                OnPropertyChanged(nameof(LogSupportMessageChars));
                SendCommand.NotifyCanExecuteChanged();
            });

            EmailAddress.AddValidator(new EmailValidation(true));
            LogSupportMessage.AddValidator(new RequiredValidation<string>());

            // Sets CanSend back to true after Send cleared it, which also re-checks the Send
            // command.
            CanSend = true;
        }

        /// <summary>
        /// Change hook generated for CanSend, so flipping the flag updates the Send button's
        /// enabled state.
        /// </summary>
        partial void OnCanSendChanged(bool oldValue, bool newValue)
        {
            SendCommand.NotifyCanExecuteChanged();
        }
    }
}
