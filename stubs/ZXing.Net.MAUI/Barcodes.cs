// Stands in for ZXing.Net.MAUI: the result of a barcode detection.
namespace ZXing.Net.Maui;

public class BarcodeResult
{
    public string Value { get; init; } = string.Empty;
}

public class BarcodeDetectionEventArgs(BarcodeResult[] results) : EventArgs
{
    public BarcodeResult[] Results { get; } = results;
}
