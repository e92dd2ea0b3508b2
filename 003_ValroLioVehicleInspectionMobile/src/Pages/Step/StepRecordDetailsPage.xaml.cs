/*
 * Shows the details of a step record as a MAUI page bound to the injected view model, and exposes
 * the user's time zone for display. It caps the heights of two inner views at half the usable
 * screen height: on Android after every size allocation, and on iOS whenever either view changes
 * size. The hardware back button closes the image lightbox if it is open, and otherwise goes to
 * the view model's back command.
 */
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels.Step;

namespace ValroLio.VehicleInspection.Mobile.Pages.Step;

public partial class StepRecordDetailsPage : ContentPageBase
{
    private readonly ITimeZoneService _timeZoneService;
    private StepRecordDetailsViewModel _viewModel;

    public StepRecordDetailsPage(StepRecordDetailsViewModel viewModel, ITimeZoneService timeZoneService)
    {
        _timeZoneService = timeZoneService;
        BindingContext = _viewModel = viewModel;

        InitializeComponent();
    }

    /// <summary>
    /// Asks the service again on every read; nothing is cached.
    /// </summary>
    public string UserTimeZone => _timeZoneService.ConvertToIANA();

    public string TimeZoneShortName => _timeZoneService.ShortName();

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // A temporary workaround for Android devices with screen heights bigger than 1280px, on these screens, inner ScrollViews don't function properly, causing the controls beyond half screen to be inaccessible.
        // It seems the maximum numeric value passed to these ScrollViews is not exceeding half of 1280px.
        // This measures the acceptable scroll size, and adjusts the height accordingly.
        if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
        {
            // Height divided by Density gives device-independent units, the same units as view
            // heights. For example, 2400 px at density 3 is 800 units; minus 300 gives 500, halved
            // gives 250.
            var maxAcceptableHeight = (Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo.Height / Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo.Density - 300) / 2.0;

            // The limit only lowers a maximum, and views already within it are left untouched.
            if (this.DescriptionView.Height > maxAcceptableHeight)
                this.DescriptionView.MaximumHeightRequest = maxAcceptableHeight;

            if (this.StepRecordView.Height > maxAcceptableHeight)
                this.StepRecordView.MaximumHeightRequest = maxAcceptableHeight;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        if (_viewModel.IsLightboxVisible)
            this.Dispatcher.DispatchAsync(() => { _viewModel.CloseImageLightboxCommand.Execute(_viewModel); });
        else
            this.Dispatcher.DispatchAsync(() => { _viewModel.BackButtonCommand.Execute(null); });
        // Returning true consumes the back press so the platform does not navigate itself. The
        // commands run later through the dispatcher, after this returns.
        return true;
    }

    private void DescriptionView_SizeChanged(object sender, EventArgs e)
    {
        if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS)
        {
            var maxAcceptableHeight = (Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo.Height / Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo.Density - 300) / 2.0;

            if (this.DescriptionView.Height > maxAcceptableHeight)
                this.DescriptionView.HeightRequest = maxAcceptableHeight;

            this.InvalidateMeasure();
        }
    }

    private void StepRecordView_SizeChanged(object sender, EventArgs e)
    {
        if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS)
        {
            var maxAcceptableHeight = (Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo.Height / Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo.Density - 300) / 2.0;

            if (this.StepRecordView.Height > maxAcceptableHeight)
                this.StepRecordView.HeightRequest = maxAcceptableHeight;

            this.InvalidateMeasure();
        }
    }

    private void OnLightBox_PropertyChanged(object sender, EventArgs e)
    {
        if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS)
        {
            // -1 clears the size request so the lightbox sizes itself when shown, and 0 collapses
            // it when hidden.
            this.ImageLightBox.HeightRequest = _viewModel.IsLightboxVisible ? -1 : 0;
            this.ImageLightBox.WidthRequest = _viewModel.IsLightboxVisible ? -1 : 0;
        }
    }
}
