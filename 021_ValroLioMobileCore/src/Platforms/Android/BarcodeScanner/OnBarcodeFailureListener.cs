/*
 * Google Play services failure callback for a scan: it reports success as false and puts the Java
 * exception's message in the result source, where a barcode value would otherwise go.
 */
using Android.Gms.Tasks;
using Java.Lang;

namespace ValroLio.Mobile.Core.Platforms.Android.BarcodeScanner
{
    public class OnBarcodeFailureListener(TaskCompletionSource<string?> resultSource, TaskCompletionSource<bool> successSource) : Java.Lang.Object, IOnFailureListener
    {
        private readonly TaskCompletionSource<string?> _resultSource = resultSource;
        private readonly TaskCompletionSource<bool> _successSource = successSource;

        public void OnFailure(Java.Lang.Exception e)
        {
            _successSource.SetResult(false);
            _resultSource.SetResult(e.Message);
        }
    }
}
