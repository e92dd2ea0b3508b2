/*
 * Wraps the ML Kit code scanner in an async call that returns a success flag and the scanned text,
 * and opens the system app-details page for the Google Play services package. ScanAsync passes two
 * completion sources to its failure, cancel and success listeners.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using Android.Net;
using Application = Android.App.Application;
using Uri = Android.Net.Uri;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Platforms.Android.BarcodeScanner;
using Microsoft.Maui.ApplicationModel;
using Xamarin.Google.MLKit.Vision.Barcode.Common;
using Xamarin.Google.MLKit.Vision.CodeScanner;

namespace ValroLio.Mobile.Core;

public class BarcodeScannerService : IBarcodeScannerService
{
    /// <summary>
    /// Created once per instance and restricted to QR codes.
    /// </summary>
    private readonly IGmsBarcodeScanner _barcodeScanner = GmsBarcodeScanning.GetClient(
        Platform.AppContext,
        new GmsBarcodeScannerOptions.Builder()
            .SetBarcodeFormats(
                Barcode.FormatQrCode
            )
            .Build());

    public async Task<(bool, string)> ScanAsync()
    {
        var resultSource = new TaskCompletionSource<string>();
        var isSuccessSource = new TaskCompletionSource<bool>();
        var barcodeScanner = _barcodeScanner.StartScan()
            .AddOnFailureListener(new OnBarcodeFailureListener(resultSource, isSuccessSource))
            .AddOnCanceledListener(new OnBarcodeCancelListener(resultSource, isSuccessSource))
            .AddOnSuccessListener(new OnBarcodeResultListener(resultSource, isSuccessSource));

        try
        {
            // Awaits the flag and then the text, so the call returns only once both sources have
            // completed.
            var isSuccess = await isSuccessSource.Task;
            var scannedValue = await resultSource.Task;
            return (isSuccess, scannedValue);
        }
        finally
        {
            barcodeScanner?.Dispose();
        }
    }

    public void OpenServicesSettings()
    {
        const string ActionApplicationSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        var context = Application.Context;
        var intent = new Intent(ActionApplicationSettings);

        intent.SetData(Uri.Parse("package:com.google.android.gms"));

        // Android requires the new-task flag when an activity is started from the application
        // context rather than from an Activity.
        intent.SetFlags(ActivityFlags.NewTask);
        context.StartActivity(intent);
    }
}
