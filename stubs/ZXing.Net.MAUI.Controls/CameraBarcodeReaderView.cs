// Stands in for ZXing.Net.MAUI.Controls: CameraBarcodeReaderView and UseBarcodeReader.
namespace ZXing.Net.Maui.Controls;

public class CameraBarcodeReaderView : View
{
    public static readonly BindableProperty IsDetectingProperty = BindableProperty.Create(nameof(IsDetecting), typeof(bool), typeof(CameraBarcodeReaderView), true);

    public bool IsDetecting { get => (bool)GetValue(IsDetectingProperty); set => SetValue(IsDetectingProperty, value); }

    public event EventHandler<BarcodeDetectionEventArgs>? BarcodesDetected;

    /// <summary>Called by whatever plays the camera with the codes it read; ignored while not detecting.</summary>
    public void OnBarcodesDetected(params BarcodeResult[] results)
    {
        if (IsDetecting && results.Length > 0) BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(results));
    }
}

public static class AppHostBuilderExtensions
{
    /// <summary>The reader view of this stand-in needs no camera handler.</summary>
    public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
}
