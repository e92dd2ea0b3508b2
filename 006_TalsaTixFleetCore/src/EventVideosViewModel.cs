/*
 * Shows the replay videos of one trip event. Prepare copies the description and time from the
 * EventVideos parameter and picks a camera-name table by provider type. LoadEventVideos must run
 * after Prepare. It deserialises the JSON URL list, maps it to link items, fills each item with
 * trip data, a camera name, an absolute URL and a preview, then announces VideosList. A
 * FileDownloadMessage subscription made in the constructor keeps VideoPath at the most recently
 * saved file.
 */
using System;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using Newtonsoft.Json;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Common;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.Interfaces;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Language;
using MvvmCross;
using System.Linq.Expressions;

namespace TalsaTix.Fleet.Core
{
    public class EventVideosViewModel : BaseViewModel<EventVideos>
    {
        readonly IUserSettings userSettings;

        readonly IUserInteraction userInteraction;
        string _videoPath;
        public List<EventVideoLinkViewModel> VideosList { get; set; }
        public string Description { get; set; }
        public string TripEventTime { get; set; }
        public long EventId { get; set; }

        public string VideoPath { get => _videoPath; set { _videoPath = value; RaisePropertyChanged(() => VideoPath); } }

        /// <summary>
        /// Indexed directly by each video's VideoIndex, so the order of names must match the
        /// provider's camera numbering.
        /// </summary>
        string[] CameraTypeNames;
        /// <summary>
        /// For example, Description "Speeding" and TripEventTime "08:00" are wrapped as
        /// "&lt;b&gt;Speeding&lt;/b&gt;" and "&lt;b&gt;08:00&lt;/b&gt;" and inserted at
        /// placeholders 0 and 1 of the localized format.
        /// </summary>
        public string DescriptionHtml => string.Format(LanguageResolver.ReplayVideoDescription, GetBoldString(Description), GetBoldString(TripEventTime));

        MvxSubscriptionToken _fileDownloadToken;
        bool _isCreatingPreview;

        public EventVideosViewModel(IMvxMessenger messenger,
           IUserSettings userSettings,
           IMvxLogProvider logProvider,
           IMvxNavigationService navigationService,
           IUserInteraction userInteraction) : base(logProvider, navigationService)
        {
            this.userSettings = userSettings;
            this.userInteraction = userInteraction;

            // The token is stored in a field because the messenger keeps the subscription only
            // while its token is referenced.
            _fileDownloadToken = messenger.Subscribe<FileDownloadMessage>(OnFileDownloaded);

            NavbarTitle = LanguageResolver.ReplayVideo;
        }

        EventVideos VideoData { get; set; }

        protected override MvxObservableCollection<ViewModels.Common.AppBarButtonViewModel> CreateAppBarButtons() => ViewModels.Common.AppBarButtonViewModelExtensions.CreateBackButtonOnlyList(this);

        public override void Prepare(EventVideos parameter)
        {
            base.Prepare(parameter);
            VideoData = parameter;

            TripEventTime = VideoData.TripEventTime;
            Description = VideoData.Description;

            if (VideoData.VideoProviderType == CoreConstants.ProviderType.Cathexis)
            {
                CameraTypeNames = new[] { LanguageResolver.Road, LanguageResolver.InCab, LanguageResolver.Camera3, LanguageResolver.Camera4 };
            }
            else if (VideoData.VideoProviderType == CoreConstants.ProviderType.Vidtronix)
            {
                CameraTypeNames = new[] { LanguageResolver.None, LanguageResolver.Road, LanguageResolver.DriverAI, LanguageResolver.InCab };
            }
            else
            {
                userInteraction.ToastErrorAlert("No supported video provider type available", 4000);
                // With an unsupported provider CameraTypeNames stays null, so LoadEventVideos
                // leaves the camera names empty.
                return;
            }
        }

        public async Task LoadEventVideos()
        {
            // The finally below clears IsLoading even when deserialising, indexing or preview
            // creation throws.
            IsLoading = true;
            try
            {
            // NullValueHandling.Ignore skips null JSON values, so the affected properties keep
            // their defaults.
            var data = JsonConvert.DeserializeObject<List<EventVideoLink>>(VideoData.VideoUrls, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });

            VideosList = data.Map<List<EventVideoLinkViewModel>>();
            var serverUrl = userSettings.CurrentServer.FriendlyName;

            foreach (var video in VideosList)
            {
                // With a table set, a VideoIndex outside 0 to 3 throws. With no table (unsupported
                // provider), CameraType becomes null.
                video.CameraType = CameraTypeNames?[video.VideoIndex];
                video.TripId = VideoData.TripId;
                video.EventName = VideoData.Description;
                video.EventTime = VideoData.EventTimeVideoFile;
                // Only a non-empty URL that contains neither ".com" nor "://" counts as relative.
                // Such a URL, for example videos/1.mp4, is prefixed with https, the server's
                // friendly name and a slash.
                if (!string.IsNullOrEmpty(video.Url) && !video.Url.Contains(".com") && !video.Url.Contains("://"))
                    video.Url = $"https://{serverUrl}/{video.Url}";

                // Within a single call each preview is awaited before the next item, so the flag
                // is false at every check. It only skips previews for items reached by an
                // overlapping second call while a preview is in progress.
                if (!_isCreatingPreview)
                {
                    _isCreatingPreview = true;
                    try
                    {
                        video.VideoPreviewPath = await Mvx.Resolve<AbstractStorageUtil>().CreateVideoPreview(video.Url);
                    }
                    finally
                    {
                        _isCreatingPreview = false;
                    }
                }
            }
            // VideosList is a plain auto property, so bound views see the new list only after this
            // notification.
            RaisePropertyChanged(() => VideosList);
            }
            finally
            {
                IsLoading = false;
            }
        }

        void OnFileDownloaded(FileDownloadMessage message)
        {
            // Runs for a FileDownloadMessage from any publisher, so the last saved file wins.
            VideoPath = message.FilePath;
        }

        string GetBoldString(string value) => $"<b>{value}</b>";
    }
}
