/*
 * Base MAUI page that turns off the iOS safe area, hides the Shell navigation bar, and passes page
 * lifetime events to an IViewModelBase set as BindingContext. On appearing, a view model for which
 * IsMethodOverridden reports OnActivatedAsync against ViewModelBase gets that call on every
 * appearance. Otherwise InitializeAsync runs once, guarded by IsInitialized. On disappearing,
 * OnDeactivatedAsync runs only when IsInitialized is true and the same check passes; this page
 * never sets IsInitialized on the activation path.
 */
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using ValroLio.Core.Extensions;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.ViewModels;

namespace ValroLio.Mobile.Core.Pages
{
    public abstract class ContentPageBase : ContentPage
    {
        protected ContentPageBase()
        {
            this.On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>().SetUseSafeArea(false);
        }

        /// <summary>
        /// Because this is async void, the view model calls finish after OnAppearing has returned,
        /// and their exceptions go to the synchronization context rather than to a caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Shell.SetNavBarIsVisible(this, false);

            if (BindingContext is IViewModelBase viewModel)
            {                
                if (viewModel.GetType().IsMethodOverridden(nameof(viewModel.OnActivatedAsync), typeof(ViewModelBase)))
                {
                    await viewModel.OnActivatedAsync(CancellationToken.None);
                }
                else if (!viewModel.IsInitialized)
                {
                    await viewModel.InitializeAsync();
                    viewModel.IsInitialized = true;
                }
            }
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext is IViewModelBase viewModel)
            {
                if (viewModel.IsInitialized
                    && viewModel.GetType().IsMethodOverridden(nameof(viewModel.OnDeactivatedAsync), typeof(ViewModelBase)))
                {
                    await viewModel.OnDeactivatedAsync(CancellationToken.None);
                }
            }
        }
    }
}
