/*
 * Shows a camera barcode reader in a popup and resolves its awaitable string result with the first
 * detected barcode's value, or with null on cancel, back press or an enabled background tap.
 */
using ValroLio.Mobile.Controls.Popups.Base;
using ZXing.Net.Maui;
using Color = Microsoft.Maui.Graphics.Color;

namespace ValroLio.Mobile.Controls;

public partial class ScanCodePopup : AwaitableResultPopup<string>
{

    public ScanCodePopup(string title, string cancelButtonText = "Cancel", bool closeWhenBackgroundIsClicked = true) : base(string.Empty, title, string.Empty, cancelButtonText, closeWhenBackgroundIsClicked: closeWhenBackgroundIsClicked)
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled after closing with null.
        Close(null);
        return true;
    }

    protected override bool OnBackgroundClicked()
    {
        if (CloseWhenBackgroundIsClicked)
            Close(null);

        return base.OnBackgroundClicked();
    }

    void CameraBarcodeReaderView_BarcodesDetected(object sender, BarcodeDetectionEventArgs e)
    {
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            // Only the first detected barcode is returned; the close is queued on the main thread
            // and not awaited.
            Close(e.Results[0].Value);
        });
    }

    void No_Button_Clicked(object sender, EventArgs e)
        => Close(null);
}
