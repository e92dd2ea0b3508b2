/*
 * Code-behind for a review page that binds to its view model, caps the item scroll area at 70% of
 * the screen height, and resizes the container grid around the on-screen keyboard. On iOS, item
 * size changes record a container height while the keyboard is up, which the keyboard-shown
 * handler reapplies and the hidden handler clears. Keyboard handlers are attached in OnAppearing
 * and detached in OnDisappearing. Back presses close an open lightbox first, otherwise run the
 * back command.
 */
using CommunityToolkit.Maui.Core.Platform;
using Microsoft.Extensions.DependencyInjection;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

public partial class ReviewAssetRepairPage : ContentPageBase
{
    /// <summary>
    /// Zero means no height has been recorded yet, so the keyboard-shown handler leaves the grid
    /// alone.
    /// </summary>
    private double _containerGridHeight = 0;
    private ReviewAssetRepairViewModel _viewModel;
    private IKeyboardService _keyboardService;

    public ReviewAssetRepairPage(ReviewAssetRepairViewModel viewModel)
    {
        // Set before InitializeComponent so the XAML bindings have a context as soon as the
        // elements are built.
        BindingContext = _viewModel = viewModel;

        InitializeComponent();

        CollectionViewItems.ItemTemplate = new DataTemplate(LoadDataTemplate);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            // Display height is in pixels, so dividing by density gives device-independent units:
            // 2400 px at density 3 is 800 units, and 70% of that is 560.
            var height70percent = (DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density) * 0.7;
            if (ItemScrollView.Height > height70percent)
            {
                ItemScrollView.MaximumHeightRequest = height70percent;
            }
        }
    }

    protected override bool OnBackButtonPressed()
    {
        if (_viewModel.IsLightboxVisible)
        {
            Dispatcher.DispatchAsync(() => _viewModel.CloseImageLightboxCommand.Execute(_viewModel));
        }
        else
        {
            Dispatcher.DispatchAsync(() => _viewModel.BackButtonCommand.Execute(null));
        }

        // Returning true consumes the back press, so the page only leaves through the view model
        // commands.
        return true;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Resolved on each appearance; if no service is registered, no keyboard handlers are
        // attached.
        _keyboardService = IPlatformApplication.Current.Services.GetService<IKeyboardService>();

        if (_keyboardService != null)
        {
            _keyboardService.KeyboardShown += _keyboardService_KeyboardShown;
            _keyboardService.KeyboardHidden += _keyboardService_KeyboardHidden;
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (_keyboardService != null)
        {
            _keyboardService.KeyboardShown -= _keyboardService_KeyboardShown;
            _keyboardService.KeyboardHidden -= _keyboardService_KeyboardHidden;
        }
    }

    private void _keyboardService_KeyboardHidden(object sender, EventArgs e)
    {
        // -1 restores automatic height.
        ContainerGrid.HeightRequest = -1;
    }

    private void _keyboardService_KeyboardShown(object sender, EventArgs e)
    {
        if (_containerGridHeight != 0)
        {
            ContainerGrid.HeightRequest = _containerGridHeight;
        }
    }

    void OnItem_SizeChanged(object sender, EventArgs e)
    {
        var height70percent = (DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density) * 0.7;
        if (ItemScrollView.Height > height70percent)
        {
            ItemScrollView.MaximumHeightRequest = height70percent;
        }

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            InvalidateMeasure();

            if (CommentEditor.IsSoftKeyboardShowing())
            {
                // Content height plus 25 units of padding, also stored so a later keyboard-shown
                // event can reapply it.
                ContainerGrid.HeightRequest = _containerGridHeight = ItemScrollView.ContentSize.Height + 25;

                InvalidateMeasure();

                Dispatcher.Dispatch(() =>
                {
                    // Queued on the dispatcher so it runs after this handler returns, scrolling
                    // down by the same 25 units.
                    ItemScrollView.ScrollToAsync(ItemScrollView.ScrollX, ItemScrollView.ScrollY+ 25, true);
                });
            }
        }
    }

    private void OnLightBox_PropertyChanged(object sender, EventArgs e)
    {
        if(DeviceInfo.Platform == DevicePlatform.iOS)
        {
            if (_viewModel.IsLightboxVisible)
            {
                // -1 lets the lightbox size itself when visible; 0 collapses it when hidden on
                // iOS.
                ImageLightBox.HeightRequest = -1;
                ImageLightBox.WidthRequest = -1;
            }
            else
            {
                ImageLightBox.HeightRequest = 0;
                ImageLightBox.WidthRequest = 0;
            }
        }
    }
}
