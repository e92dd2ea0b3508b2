/*
 * Google Play services cancel callback for a scan: it reports success as true and the result as
 * null, so a cancelled scan reads as success with no value.
 */
using Android.Gms.Tasks;
using Java.Lang;

namespace ValroLio.Mobile.Core.Platforms.Android.BarcodeScanner
{
    public class OnBarcodeCancelListener(TaskCompletionSource<string?> resultSource, TaskCompletionSource<bool> successSource) : Java.Lang.Object, IOnCanceledListener
    {
        private readonly TaskCompletionSource<string?> _resultSource = resultSource;
        private readonly TaskCompletionSource<bool> _successSource = successSource;

        public void OnCanceled()
        {
            // TaskCompletionSource.SetResult throws if a source is already completed, so each pair
            // of sources can be completed only once.
            _successSource.SetResult(true);
            _resultSource.SetResult(null);
        }
    }
}
