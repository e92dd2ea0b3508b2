// Stands in for Mono.Android's Android.Views, Android.Graphics (bitmaps decoded and encoded with ImageSharp), Android.Media and the namespaces the app only imports.
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Android.Views
{
    // The window of an activity: its decor view and the part of it not covered by the keyboard or system bars.
    public class Window : Java.Lang.Object
    {
        public Window() => DecorView = new View(this);
        public View DecorView { get; }
        /// <summary>
        /// All four edges stay 0 until the host sets them, unlike Android, which reports the real
        /// visible area.
        /// </summary>
        public Android.Graphics.Rect VisibleDisplayFrame { get; } = new();
    }

    public class View : Java.Lang.Object
    {
        readonly Window? window;
        internal View(Window? window) => this.window = window;
        public View RootView => this;
        public ViewTreeObserver? ViewTreeObserver { get; } = new();
        public int Width { get; private set; }
        public int Height { get; private set; }
        public void Layout(int l, int t, int r, int b) { Width = r - l; Height = b - t; }
        public void GetWindowVisibleDisplayFrame(Android.Graphics.Rect outRect)
        {
            var f = window?.VisibleDisplayFrame ?? new Android.Graphics.Rect();
            outRect.Set(f.Left, f.Top, f.Right, f.Bottom);
        }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        public interface IOnGlobalLayoutListener { void OnGlobalLayout(); }

        readonly List<IOnGlobalLayoutListener> listeners = new();
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener? listener) { if (listener != null) lock (listeners) listeners.Add(listener); }
        /// <summary>
        /// Listeners run only when the host calls this; Layout does not trigger it, unlike Android,
        /// where layout passes dispatch it.
        /// </summary>
        public void DispatchOnGlobalLayout() { IOnGlobalLayoutListener[] all; lock (listeners) all = listeners.ToArray(); foreach (var l in all) l.OnGlobalLayout(); }
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object { }
}

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public readonly struct Color(int argb)
    {
        readonly int argb = argb;
        public Color(byte r, byte g, byte b, byte a) : this(a << 24 | r << 16 | g << 8 | b) { }
        public byte A => (byte)(argb >>> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public static Color Transparent => new(0);
        public static implicit operator int(Color c) => c.argb;

        public float GetHue()
        {
            float r = R / 255f, g = G / 255f, b = B / 255f, max = Math.Max(r, Math.Max(g, b)), d = max - Math.Min(r, Math.Min(g, b));
            if (d == 0) return 0;
            var h = 60 * (max == r ? (g - b) / d : max == g ? 2 + (b - r) / d : 4 + (r - g) / d);
            return h < 0 ? h + 360 : h;
        }
    }

    // Only rotations are kept; they are what the app puts in a matrix.
    public class Matrix : Java.Lang.Object
    {
        internal float Degrees;
        public bool PostRotate(float degrees) { Degrees += degrees; return true; }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Jpeg, Png }

        internal readonly Image<Rgba32> Image;
        internal Bitmap(Image<Rgba32> image) => Image = image;
        public int Width => Image.Width;
        public int Height => Image.Height;
        public int ByteCount => Width * Height * 4;

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix? m, bool filter)
            => new(source.Image.Clone(c => { c.Crop(new Rectangle(x, y, width, height)); if ((m?.Degrees ?? 0) % 360 != 0) c.Rotate(m!.Degrees); }));

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new(src.Image.Clone(c => c.Resize(dstWidth, dstHeight)));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (format == CompressFormat.Png) Image.SaveAsPng(stream); else Image.SaveAsJpeg(stream, new JpegEncoder { Quality = quality });
            return true;
        }

        protected override void Dispose(bool disposing) => Image.Dispose();
    }

    public static class BitmapFactory
    {
        // Null when the file is missing or not an image, as on Android.
        public static Bitmap? DecodeFile(string? pathName)
        {
            try { return new Bitmap(SixLabors.ImageSharp.Image.Load<Rgba32>(pathName!)); }
            catch (Exception) { return null; }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public int? Tint { get; private set; }
        public void SetTint(int tintColor) => Tint = tintColor;
    }
}

namespace Android.Media
{
    public enum Orientation { Undefined = 0, Normal = 1, Rotate180 = 3, Rotate90 = 6, Rotate270 = 8 }

    // Reads the EXIF orientation tag of an image file.
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly int? orientation;

        public ExifInterface(string filename) => orientation = SixLabors.ImageSharp.Image.Identify(filename)?.Metadata.ExifProfile?.GetValue(ExifTag.Orientation)?.Value;

        /// <summary>
        /// Only the orientation tag is read; any other tag gives defaultValue even when the file
        /// holds it, unlike Android's ExifInterface.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && orientation is { } o ? o : defaultValue;
    }
}

namespace Android.Renderscripts
{
    public class RenderScript : Java.Lang.Object { }
}

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object { }
}
