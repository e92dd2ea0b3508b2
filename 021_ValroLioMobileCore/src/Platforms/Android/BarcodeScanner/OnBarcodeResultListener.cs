/*
 * Google Play services success callback for a scan: it reads the ML Kit barcode out of the task
 * result and completes both shared sources, with true and the barcode's raw text.
 */
using Android.Gms.Tasks;
using Xamarin.Google.MLKit.Vision.Barcode.Common;
using Java.Lang;
using Android.Runtime;

namespace ValroLio.Mobile.Core.Platforms.Android.BarcodeScanner
{
    public class OnBarcodeResultListener(TaskCompletionSource<string?> resultSource, TaskCompletionSource<bool> successSource) : Java.Lang.Object, IOnSuccessListener
    {
        private readonly TaskCompletionSource<string?> _resultSource = resultSource;
        private readonly TaskCompletionSource<bool> _successSource = successSource;

        public void OnSuccess(Java.Lang.Object? result)
        {
            // JavaCast converts the Java object to the bound Barcode type. RawValue may be null,
            // and the nullable result source accepts it.
            var barcode = result.JavaCast<Barcode>();
            _successSource.SetResult(true);
            _resultSource.SetResult(barcode.RawValue);
        }
    }
}
