/*
 * Content page that takes its view model as a constructor argument and binds to it.
 */
using ValroLio.Mobile.MainMenu.ViewModels;

namespace ValroLio.Mobile.MainMenu.Pages
{
    public partial class DefaultSupportPage : ContentPage
    {
        public DefaultSupportPage(DefaultSupportViewModel viewModel)
        {
            // Set before InitializeComponent, so XAML bindings have the view model when they are
            // created.
            BindingContext = viewModel;
            InitializeComponent();
        }
    }
}
