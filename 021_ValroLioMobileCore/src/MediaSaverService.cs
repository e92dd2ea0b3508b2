/*
 * Saves photo or video bytes into the device's shared Pictures or Movies storage, and scales and
 * re-encodes images as JPEG. SaveMediaFile picks a path by Android version. On API 29 and above it
 * inserts a MediaStore entry marked pending, streams the bytes into it, then clears the pending
 * flag. Below that it writes the file directly under the public directory and broadcasts a media
 * scan request. CompressMedia reads an image from a file path, undoes its EXIF rotation, scales it
 * to the given bounds and returns JPEG bytes.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Renderscripts;
using Android.Runtime;
using Android.Webkit;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Core.Enums;
using ValroLio.Mobile.Core.Interfaces;
using File = System.IO.File;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;

namespace ValroLio.Mobile.Core
{
    internal class MediaSaverService : IMediaSaverService
    {
        private readonly ILogger<MediaSaverService> _logger;

        public MediaSaverService(ILogger<MediaSaverService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns (true, path) on success or (false, empty string) on failure. Every branch
        /// completes the task before returning, so the work runs synchronously on the caller's
        /// thread.
        /// </summary>
        public Task<(bool, string)> SaveMediaFile(string fileName, MediaType mediaType, byte[] mediaData)
        {
            var activity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;

            var mediaDirectoryName = mediaType == MediaType.Photo
                ? Android.OS.Environment.DirectoryPictures
                : Android.OS.Environment.DirectoryMovies;

            var taskCompletionSource = new TaskCompletionSource<(bool, string)>();

            // >= Android 10 (Q) [29]
            if (OperatingSystem.IsAndroidVersionAtLeast(29))
            {
                var appName = Platform.AppContext.ApplicationInfo.LoadLabel(Platform.AppContext.PackageManager);
                var mimeType = mediaType == MediaType.Photo ? "image/jpeg" : "video/mp4";
                // The entry starts as pending so the half-written file is not published. The
                // update after the write clears this flag.
                var isPending = true;

                // Set provider and details about file path
                var contentUri = mediaType == MediaType.Photo
                    ? global::Android.Provider.MediaStore.Images.Media.ExternalContentUri!
                    : global::Android.Provider.MediaStore.Video.Media.ExternalContentUri!;

                var contentResolver = activity.ContentResolver!;
                var contentValues = new ContentValues();
                contentValues.Put(global::Android.Provider.MediaStore.IMediaColumns.DisplayName, fileName);
                contentValues.Put(global::Android.Provider.MediaStore.IMediaColumns.MimeType, mimeType);
                // DateAdded is stored in seconds, so the millisecond timestamp is divided by 1000;
                // for example, 5500 ms becomes 5.
                contentValues.Put(global::Android.Provider.MediaStore.IMediaColumns.DateAdded, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000);
                contentValues.Put(global::Android.Provider.MediaStore.IMediaColumns.IsPending, isPending);
                contentValues.Put(global::Android.Provider.MediaStore.IMediaColumns.Size, mediaData.Length);
                // Places the file in a subfolder named after the app's label inside Pictures or
                // Movies.
                contentValues.Put(global::Android.Provider.MediaStore.IMediaColumns.RelativePath, $"{mediaDirectoryName}/{appName}");

                // A null result means no entry was created, so the method reports failure without
                // writing.
                var mediaUri = contentResolver.Insert(contentUri, contentValues);

                if (mediaUri is null)
                {
                    taskCompletionSource.SetResult((false, string.Empty));

                    return taskCompletionSource.Task;
                }

                // Save file
                try
                {
                    var stream = contentResolver.OpenOutputStream(mediaUri);
                    if (stream is null)
                    {
                        taskCompletionSource.SetResult((false, string.Empty));

                        return taskCompletionSource.Task;
                    }

                    // The stream is closed only on the success path. An exception from Write or
                    // Flush goes to the catch block, which reports failure.
                    stream.Write(mediaData);
                    stream.Flush();
                    stream.Close();
                }
                catch (Exception)
                {
                    taskCompletionSource.SetResult((false, string.Empty));

                    return taskCompletionSource.Task;
                }

                // Update file
                contentValues.Clear();
                // Clearing the pending flag publishes the entry once its bytes are fully written.
                contentValues.Put(global::Android.Provider.MediaStore.IMediaColumns.IsPending, false);
                contentResolver.Update(mediaUri, contentValues, null, null);

                // This path is built from the public directory, the app label and the file name to
                // match RelativePath above. It is not read back from the MediaStore entry.
                var outputPath = Path.Combine(Android.OS.Environment
                    .GetExternalStoragePublicDirectory(mediaDirectoryName).ToString(), appName, fileName);

                taskCompletionSource.SetResult((true, outputPath));

                return taskCompletionSource.Task;
            }

            // Below API 29 no app-label subfolder is used, so the file goes straight into the
            // public Pictures or Movies directory.
            var outputPathLowerOs = Path.Combine(Android.OS.Environment
                .GetExternalStoragePublicDirectory(mediaDirectoryName).ToString(), fileName);

            try
            {
                File.WriteAllBytes(outputPathLowerOs, mediaData); // save the file
            }
            catch (Exception)
            {
                taskCompletionSource.SetResult((false, string.Empty));

                return taskCompletionSource.Task;
            }

            // Make it visible in the devices (Android < 10) gallery
            var mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
            mediaScanIntent.SetData(Uri.FromFile(new Java.IO.File(outputPathLowerOs)));
            activity.SendBroadcast(mediaScanIntent);

            taskCompletionSource.SetResult((true, outputPathLowerOs));

            return taskCompletionSource.Task;
        }

        /// <summary>
        /// The image is decoded from imagePath and the result is JPEG-encoded bytes of the scaled
        /// image.
        /// </summary>
        public Task<byte[]> CompressMedia(byte[] imageData, int maxWidth, int maxHeight, int quality, string imagePath)
        {
            Bitmap bitmap;

            using (bitmap = BitmapFactory.DecodeFile(imagePath))
            {
                Matrix matrix = new Matrix();
                ExifInterface ei = new ExifInterface(imagePath);
                // Only the three plain rotation values change the matrix. Any other orientation
                // value, including the mirrored ones, leaves it as identity, so no rotation is
                // applied.
                int orientation = ei.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
                switch (orientation)
                {
                    case (int)Orientation.Rotate90:
                        matrix.PostRotate(90);
                        break;
                    case (int)Orientation.Rotate180:
                        matrix.PostRotate(180);
                        break;
                    case (int)Orientation.Rotate270:
                        matrix.PostRotate(270);
                        break;
                }

                // Rotation is applied before the aspect ratio is measured, so width and height
                // refer to the upright image.
                using (var rotatedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true))
                {
                    _logger.LogDebug($"Original Image - Width: {rotatedBitmap.Width}, Height: {rotatedBitmap.Height}, Size: {rotatedBitmap.ByteCount / 1024} Kb");

                    int width = rotatedBitmap.Width;
                    int height = rotatedBitmap.Height;
                    float ratio = (float)width / height;

                    // Landscape images are fitted to maxWidth. For example, 4000x3000 gives a
                    // ratio of 1.333, and with maxWidth 1024 the height becomes 768. Square and
                    // portrait images are fitted to maxHeight instead. For example, 3000x4000
                    // gives a ratio of 0.75, and with maxHeight 1024 the width becomes 768.
                    if (ratio > 1)
                    {
                        width = maxWidth;
                        height = (int)(maxWidth / ratio);
                    }
                    else
                    {
                        height = maxHeight;
                        width = (int)(maxHeight * ratio);
                    }

                    using (var scaledBitmap = Microsoft.Maui.Graphics.Platform.GraphicsExtensions.Downsize(rotatedBitmap, width, height, true))
                    {
                        _logger.LogDebug($"Resized Image - Width: {scaledBitmap.Width}, Height: {scaledBitmap.Height}, Size: {scaledBitmap.ByteCount / 1024} Kb");

                        using (MemoryStream stream = new MemoryStream())
                        {
                            // Android's JPEG quality runs from 0 to 100. Lower values give smaller
                            // output.
                            scaledBitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, stream);
                            _logger.LogDebug($"Compressed Image Size: {stream.Length / 1024} Kb");

                            // ToArray copies the bytes out before the stream and bitmaps are
                            // disposed.
                            return Task.FromResult(stream.ToArray());
                        }
                    }
                }
            }
        }
    }
}
