/*
 * Code-behind for an inspection step page that keeps its scrollable item area usable around the
 * soft keyboard and the image lightbox. Item size changes cap the scroll view at 70% of the screen
 * height in device-independent units. On iOS, while either editor shows the keyboard, they also
 * pin the container grid to the content height plus a spacing and remember that height. Keyboard
 * events from an optionally resolved service reapply or release that pinned height; they are
 * subscribed on appearing and unsubscribed on disappearing. The hardware back button is always
 * consumed and routed to the view model.
 */
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

public partial class InspectionStepSelectPage : ContentPageBase
{
	/// <summary>
	/// Extra height added below the scroll content when the grid is pinned, and also the scroll
	/// nudge: 35 on tablets, 25 otherwise.
	/// </summary>
	private readonly double _containerGridSpace;
	/// <summary>
	/// Last pinned grid height; zero means none has been set yet, so KeyboardShown leaves the grid
	/// alone.
	/// </summary>
	private double _containerGridHeight;
	private InspectionStepSelectViewModel _viewModel;
	private IKeyboardService _keyboardService;

	public InspectionStepSelectPage(InspectionStepSelectViewModel viewModel)
	{
		_containerGridSpace = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 35 : 25;
        BindingContext = _viewModel = viewModel;
		InitializeComponent();
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            // Pixels divided by density give device-independent units; for example 2400 px at
            // density 3 is 800, capped at 560.
            var maxItemHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density * 0.7;
            if (ItemScrollView.Height > maxItemHeight)
            {
                ItemScrollView.MaximumHeightRequest = maxItemHeight;
            }
        }
    }

    protected override void OnAppearing()
	{
		base.OnAppearing();

        _keyboardService = IPlatformApplication.Current.Services.GetService<IKeyboardService>();
        if (_keyboardService is not null)
        {
            _keyboardService.KeyboardShown += _keyboardService_KeyboardShown;
            _keyboardService.KeyboardHidden += _keyboardService_KeyboardHidden;
        }
    }

    protected override void OnDisappearing()
    {
        // Sent before unregistering so the checklist state is re-evaluated as the page leaves.
        WeakReferenceMessenger.Default.Send(new EvaluateChecklistStateMessage(true));
        WeakReferenceMessenger.Default.UnregisterAll(this);
        
        base.OnDisappearing();

        if (_keyboardService is not null)
        {
            _keyboardService.KeyboardShown -= _keyboardService_KeyboardShown;
            _keyboardService.KeyboardHidden -= _keyboardService_KeyboardHidden;
        }
        
    }

    protected override bool OnBackButtonPressed()
    {
        // An open lightbox is closed first; only otherwise does back run the view model's back
        // command.
        if (_viewModel.IsLightboxVisible)
        {
            Dispatcher.DispatchAsync(() => {
                _viewModel.CloseImageLightboxCommand.Execute(_viewModel);
            });
        }
        else
        {
            Dispatcher.DispatchAsync(() => {
                _viewModel.BackButtonCommand.Execute(null);
            });
        }
        
        // Returning true stops the platform's default back navigation on every path.
        return true;
    }


    #region Event handlers

    private void _keyboardService_KeyboardHidden(object sender, EventArgs e)
    {
        // -1 clears the request so the grid sizes to its content again.
        ContainerGrid.HeightRequest = -1;
    }

    private void _keyboardService_KeyboardShown(object sender, EventArgs e)
    {
        if (_containerGridHeight != 0)
        {
            ContainerGrid.HeightRequest = _containerGridHeight;
        }
    }

    private void OnItem_SizeChanged(object sender, EventArgs e)
    {
        var maxItemHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density * 0.7;
        if (ItemScrollView.Height > maxItemHeight)
        {
            ItemScrollView.MaximumHeightRequest = maxItemHeight;
        }

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            InvalidateMeasure();

            if (CommentEditor.IsSoftKeyboardShowing() || TextResponseEditor.IsSoftKeyboardShowing())
            {
                // Stores the height so a later KeyboardShown can restore it.
                ContainerGrid.HeightRequest = _containerGridHeight = ItemScrollView.ContentSize.Height + _containerGridSpace;
                InvalidateMeasure();
                ItemScrollView.ForceLayout();

                Dispatcher.Dispatch(() => {
                    // Queued so it runs after the forced layout, scrolling down by the added
                    // spacing.
                    ItemScrollView.ScrollToAsync(ItemScrollView.ScrollX, ItemScrollView.ScrollY + _containerGridSpace, true);
                });
            }
        }
    }

    private void OnLightBox_PropertyChanged(object sender, EventArgs e)
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            if (_viewModel.IsLightboxVisible)
            {
                // -1 lets the lightbox size itself; zero collapses it while hidden.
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

    #endregion
}
