/*
 * Page whose constructor takes its view model and makes it the binding source.
 */
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels;

namespace ValroLio.VehicleInspection.Mobile.Pages.ELD;

public partial class EldDeepLinkPage : PageTemplate
{
    public EldDeepLinkPage(EldDeepLinkViewModel vm)
    {
        // Set before InitializeComponent so the XAML bindings resolve against this context while
        // loading.
        BindingContext = vm;
        InitializeComponent();
    }
}
