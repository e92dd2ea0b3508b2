/*
 * Backs the support screen: going back, opening a help centre page in the browser, moving to the
 * ticket form, and uploading zipped log files so a link can be shared. Each command is created on
 * first access and then reused. ShareLogs runs a chain of consent, temporary credentials,
 * collecting log files, zipping, uploading, and passing the returned path to the platform share
 * sheet, with IsBusy set for the whole chain.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.ViewModels;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Logging.Services.S3;
using System.Windows.Input;

namespace ValroLio.Mobile.MainMenu.ViewModels
{
    public class DefaultSupportViewModel : ViewModelBase
    {
        private readonly IBrowser _browser;
        private readonly IPopupService _popupService;
        private readonly ILanguageService _languageService;
        private readonly IS3LoggingService _loggingService;
        private readonly ILogger<DefaultSupportViewModel> _logger;

        private readonly string _helpUrl = "https://helpcentre.example/hc/en-us";

        private ICommand _backButtonCommand = null!;
        private ICommand _contactSupportCommand = null!;
        private ICommand _logSupportTicketCommand = null!;
        private ICommand _shareLogsCommand = null!;

        public DefaultSupportViewModel(IBrowser browser, IPopupService popupService, ILanguageService languageService, IS3LoggingService loggingService, ILogger<DefaultSupportViewModel> logger)
        {
            _browser = browser;
            _popupService = popupService;
            _languageService = languageService;
            _loggingService = loggingService;
            _logger = logger;
        }
        public ICommand BackButtonCommand
        {
            // The command fields start as null, so ??= builds each command on its first get and
            // returns the same instance afterwards.
            get => _backButtonCommand ??= new Command(async () => await NavigateBack());
        }

        public ICommand ContactSupportCommand
        {
            get => _contactSupportCommand ??= new Command(async () => await ContactSupport());
        }

        public ICommand LogSupportTicketCommand
        {
            get => _logSupportTicketCommand ??= new Command(async () => await LogSupportTicket());
        }

        public ICommand ShareLogsCommand
        {
            get => _shareLogsCommand ??= new Command(async () => await ShareLogs());
        }

        private async Task NavigateBack()
        {
            await Shell.Current.Navigation.PopAsync();
        }

        private async Task ContactSupport()
        {
            await _browser.OpenAsync(_helpUrl);
        }

        private async Task LogSupportTicket()
        {
            await Shell.Current.GoToAsync("DefaultLogSupportPage");
        }

        private async Task ShareLogs()
        {
            var confirmation = await _popupService.Confirmation(_languageService.Translate("By clicking Confirm, you give Tellarel permission to collect diagnostic and performance data related to your account and application to assist in solving your reported issue."),
                                                                _languageService.Translate("Sharing logs"), _languageService.Translate("Confirm"), _languageService.Translate("Cancel"), true);

            // Declining returns before IsBusy is set, so no credentials are requested and no files
            // are read.
            if (confirmation != ConfirmationResult.Confirmed)
            {
                return;
            }

            try
            {
                IsBusy = true;

                // Get temporary token from S3 API                
                var tempCredentials = await _loggingService.GetTempCredentials();

                // If the credentials, the log files or the upload path are missing, that step
                // stops quietly: IsBusy is reset and no message is shown.
                if (tempCredentials is not null)
                {
                    // Get logs
                    var files = _loggingService.GetLogFiles();

                    if (files.Any())
                    {
                        // Compress files
                        var archive = _loggingService.CreateZipArchive(files, $"Logs-{DateTime.UtcNow:yyyyMMddHHmmss}.zip");

                        // Upload to S3
                        var path = await _loggingService.UploadLogFiles(tempCredentials, archive);

                        // Share Url through the built in native share functionality
                        if (!string.IsNullOrEmpty(path))
                        {
                            // The share text includes the uploaded path, so the user can pass it
                            // on through any share target on the device.
                            await Share.RequestAsync($"The following logfile has been uploaded to S3: {path}", "Tellarel Logs");
                        }
                    }
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Any exception in the chain, including a credential or upload failure, ends here
                // with the generic connection message.
                _logger.LogError("Share Logs Error - {message} - {stackTrace}", ex.Message, ex.StackTrace);

                IsBusy = false;
                await _popupService.Alert(_languageService.Translate("We are unable to process your request. Please check your connection and try again."), "", "", "Close", true);
            }
        }
    }
}
