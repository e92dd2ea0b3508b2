/*
 * Represents one video clip of a trip event, with the properties filled in by the event-videos
 * screen. The play command navigates to the player with the clip's URL. The save command asks for
 * storage permission, downloads the URL to a file named after the trip, event, camera and time,
 * and publishes a FileDownloadMessage on success. Each save ends with a success, failure or error
 * toast. A busy flag ignores repeated save requests while a download is running.
 */
using TalsaTix.Fleet.Core.Interfaces;
using TalsaTix.Fleet.Core.Platform.UserInteraction;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Common.Enums;

namespace TalsaTix.Fleet.Core
{
    public class EventVideoLinkViewModel : BaseViewModel
    {
        public long TripId { get; set; }

        public string EventName { get; set; }

        public string EventTime { get; set; }

        private MvxAsyncCommand _playVideoCommand;

        private MvxAsyncCommand _saveVideoCommand;

        private bool _isDownloading;

        private readonly IUserInteraction _userInteractions;
        private readonly AbstractStorageUtil _storageUtil;

        private CoreEnums.CathexisVideoFormat _format;
        private string _url;
        private int _videoIndex;
        private string _cameraType;
        private string _videoPreviewPath;

        public EventVideoLinkViewModel(IUserInteraction userInteraction, AbstractStorageUtil storageUtil, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _userInteractions = userInteraction;
            _storageUtil = storageUtil;
        }

        public CoreEnums.CathexisVideoFormat Format { get => _format; set { _format = value; RaisePropertyChanged(() => Format); } }

        public string Url { get => _url; set { _url = value; RaisePropertyChanged(() => Url); } }

        public int VideoIndex { get => _videoIndex; set { _videoIndex = value; RaisePropertyChanged(() => VideoIndex); } }

        public string CameraType { get => _cameraType; set { _cameraType = value; RaisePropertyChanged(() => CameraType); } }

        public string VideoPreviewPath { get => _videoPreviewPath; set { _videoPreviewPath = value; RaisePropertyChanged(() => VideoPreviewPath); } }

        public ICommand PlayVideoCommand
        {
            get
            {
                // Created lazily on first read, and the same instance is returned on every later
                // read.
                _playVideoCommand = _playVideoCommand ?? new MvxAsyncCommand(PlayVideoAsync);
                return _playVideoCommand;
            }
        }

        Task PlayVideoAsync()
        {
            // Passes the Url as it is at execution time as the navigation parameter.
            return NavigationService.Navigate<PlayVideoViewModel, string>(Url);
        }

        public ICommand SaveVideoCommand
        {
            get
            {
                _saveVideoCommand = _saveVideoCommand ?? new MvxAsyncCommand(SaveVideo);
                return _saveVideoCommand;
            }
        }

        async Task SaveVideo()
        {
            // The flag is set before the first await, so a second tap during the permission prompt
            // or the download returns at once.
            if (_isDownloading)
                return;

            _isDownloading = true;
            // Placeholder 4, the localized prefix, comes first. For example, prefix P, TripId 12,
            // EventName "Brake", CameraType "Road" and EventTime "10-15" give "P: 12 - Brake -
            // Road - 10-15.mp4". A null CameraType leaves an empty segment.
            var videoFileName = string.Format("{4}: {0} - {1} - {2} - {3}.mp4", TripId, EventName, CameraType, EventTime, LanguageResolver.TripIdVideoFile);
            try
            {
                string imagePath = null;
                var storageRequest = PermissionRequest.NewRequest(Plugin.Permissions.Abstractions.Permission.Storage,
                    LanguageResolver.PermissionStorageRationale,
                    LanguageResolver.PermissionStorageRationaleTitle,
                    LanguageResolver.PermissionStorageSettings,
                    LanguageResolver.PermissionStorageTitle);
                // ConfigureAwait(true) resumes on the captured context, so the download, messaging
                // and toasts continue where the command started.
                var permission = await UserInteractionExtensions.CheckPermission(_userInteractions, new[] { storageRequest }).ConfigureAwait(true);
                // When permission is refused, imagePath stays null and the "not downloaded" toast
                // is shown.
                if (permission[Plugin.Permissions.Abstractions.Permission.Storage] == PermissionResponse.Granted)
                {
                    // A null result counts as a failed download below. An empty string is passed
                    // as the folder argument.
                    imagePath = await _storageUtil.DownloadFile(Url, "", videoFileName);
                    if (imagePath != null)
                    {
                        // Subscribers such as the event-videos screen use this message to record
                        // the saved file's path.
                        Messenger.Publish(new FileDownloadMessage(this, imagePath));
                    }
                }
                var toast = imagePath == null ? LanguageResolver.VideoNotDownloaded : LanguageResolver.VideoDownloaded;
                _userInteractions.ToastAlert(toast, 4000);
            }
            catch(Exception ex)
            {
                // An exception from the permission check or the download shows only this error
                // toast with the exception message, not the success or failure toast.
                _userInteractions.ToastErrorAlert($"{LanguageResolver.SaveVideoError}: {ex.Message}", 4000);
            }
            finally
            {
                // Clearing the flag in finally keeps saving possible after a failure or an
                // exception.
                _isDownloading = false;
            }
        }

        public string SaveVideoText => LanguageResolver.SaveVideo;
    }
}
