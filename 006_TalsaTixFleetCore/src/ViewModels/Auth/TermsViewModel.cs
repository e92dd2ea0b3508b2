/*
 * Shows the terms and conditions text from LanguageResolver, with a back-button-only app bar and a
 * localised title.
 */
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Auth
{
    public class TermsViewModel : BaseViewModel
    {
        public TermsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            NavbarTitle = LanguageResolver.TermsAndConditionsTitle;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }

        /// <summary>
        /// Read straight from LanguageResolver on each access, so no field or change notification
        /// is needed.
        /// </summary>
        public string TermsAndConditionsText
        {
            get => LanguageResolver.TermsAndConditionsText;
        }
    }
}
