/*
 * Shows the default settings page, with its injected view model set as the binding context before
 * the XAML is loaded.
 */
using ValroLio.Mobile.MainMenu.ViewModels;

namespace ValroLio.Mobile.MainMenu.Pages
{
    public partial class DefaultSettingsPage : ContentPage
    {
        public DefaultSettingsPage(DefaultSettingsViewModel viewModel)
        {
            BindingContext = viewModel;
            InitializeComponent();
        }
    }
}
