/*
 * A video replay screen. It receives the video URL as its navigation parameter and exposes it as
 * the bindable VideoUrl. Its title is the replay text, and its app bar holds only a back button.
 */
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core
{
    public class PlayVideoViewModel : BaseViewModel<string>
    {

        private string _videoUrl;

        public PlayVideoViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService
        ) : base(logProvider, navigationService)
        {
            NavbarTitle = LanguageResolver.ReplayVideo;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }

        public string VideoUrl
        {
            get => _videoUrl;
            set => SetProperty(ref _videoUrl, value);
        }

        /// <summary>
        /// MvvmCross passes the navigation parameter here before the view appears, so VideoUrl is
        /// set by the time bindings read it.
        /// </summary>
        public override void Prepare(string parameter)
        {
            VideoUrl = parameter;
        }

    }
}
