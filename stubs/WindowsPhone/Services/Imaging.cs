// Stands in for the Windows Phone platform: bitmaps. A bitmap holds its pixels as ARGB ints
// (premultiplied, as the phone keeps them); images are decoded and JPEGs encoded through SkiaSharp.
// Nothing is drawn: WriteableBitmap.Render leaves the pixels as they are.
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// The phone's enum also has IgnoreImageCache and BackgroundCreation. This stub defines
    /// neither.
    /// </summary>
    [Flags]
    public enum BitmapCreateOptions { None = 0, DelayCreation = 2 }

    public abstract class BitmapSource : ImageSource
    {
        internal int[] pixels = new int[0];
        internal int width, height;

        public int PixelWidth { get { return width; } }

        public int PixelHeight { get { return height; } }

        /// <summary>Decodes the image (JPEG, PNG, ...) from the stream's position; throws when it is none.</summary>
        public void SetSource(Stream streamSource)
        {
            if (streamSource == null) throw new ArgumentNullException("streamSource");
            Decode(streamSource);
            OnSourceSet();
        }

        internal virtual void OnSourceSet() { }

        internal void Decode(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            ms.Position = 0;
            using (var codec = SKCodec.Create(ms))
            {
                if (codec == null) throw new NotSupportedException("The stream holds no image the phone can decode.");
                var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
                using (var bmp = SKBitmap.Decode(codec, info))
                {
                    if (bmp == null) throw new NotSupportedException("The image could not be decoded.");
                    var p = new int[info.Width * info.Height];
                    IntPtr row = bmp.GetPixels();
                    for (int y = 0; y < info.Height; y++)
                        Marshal.Copy(row + y * bmp.RowBytes, p, y * info.Width, info.Width);
                    width = info.Width;
                    height = info.Height;
                    pixels = p;
                }
            }
        }

        /// <summary>Encodes the pixels (alpha ignored) as a JPEG of the given size and quality (0..100).</summary>
        internal void EncodeJpeg(Stream target, int targetWidth, int targetHeight, int quality)
        {
            var info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Opaque);
            using (var bmp = new SKBitmap(info))
            {
                var opaque = new int[width];
                IntPtr row = bmp.GetPixels();
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++) opaque[x] = pixels[y * width + x] | unchecked((int)0xFF000000);
                    Marshal.Copy(opaque, 0, row + y * bmp.RowBytes, width);
                }
                if (targetWidth == width && targetHeight == height)
                    bmp.Encode(target, SKEncodedImageFormat.Jpeg, quality);
                else
                    using (var scaled = bmp.Resize(new SKImageInfo(targetWidth, targetHeight, SKColorType.Bgra8888, SKAlphaType.Opaque), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None)))
                        scaled.Encode(target, SKEncodedImageFormat.Jpeg, quality);
            }
        }
    }

    /// <summary>A bitmap from a URI (the app's content file, a file, http) or a stream. Unless CreateOptions
    /// holds DelayCreation, a URI loads at once; ImageOpened or ImageFailed follows on the UI thread.</summary>
    public sealed class BitmapImage : BitmapSource
    {
        static readonly HttpClient http = new HttpClient();
        Uri uriSource;
        BitmapCreateOptions createOptions = BitmapCreateOptions.DelayCreation;
        bool loading;

        public BitmapImage() { }

        public BitmapImage(Uri uriSource) { UriSource = uriSource; }

        public event EventHandler<RoutedEventArgs> ImageOpened;

        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;

        public Uri UriSource
        {
            get { return uriSource; }
            set { uriSource = value; loading = false; LoadIfWanted(); }
        }

        public BitmapCreateOptions CreateOptions
        {
            get { return createOptions; }
            set { createOptions = value; LoadIfWanted(); }
        }

        internal override void OnSourceSet()
        {
            uriSource = null;
            Opened();
        }

        void LoadIfWanted()
        {
            // On the phone, a bitmap with DelayCreation still loads once it is shown. This stub
            // shows nothing, so such a URI loads only after CreateOptions drops the flag.
            if (uriSource == null || loading || (createOptions & BitmapCreateOptions.DelayCreation) != 0) return;
            loading = true;
            var uri = uriSource;
            Task.Run(async () =>
            {
                try
                {
                    Stream s;
                    if (uri.IsAbsoluteUri && (uri.Scheme == "http" || uri.Scheme == "https"))
                        s = new MemoryStream(await http.GetByteArrayAsync(uri));
                    else if (uri.IsAbsoluteUri && uri.IsFile)
                        s = File.OpenRead(uri.LocalPath);
                    else
                    {
                        var info = Application.GetResourceStream(uri);
                        if (info == null) throw new FileNotFoundException("No content file " + uri.OriginalString);
                        s = info.Stream;
                    }
                    using (s) Decode(s);
                    if (uri == uriSource) Opened();
                }
                catch (Exception ex)
                {
                    if (uri != uriSource) return;
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        var h = ImageFailed;
                        if (h != null) h(this, new ExceptionRoutedEventArgs(ex));
                    });
                }
            });
        }

        void Opened()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var h = ImageOpened;
                if (h != null) h(this, new RoutedEventArgs());
            });
        }
    }

    /// <summary>A bitmap whose pixels (ARGB ints, row by row) the app reads and writes.</summary>
    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            if (pixelWidth < 0 || pixelHeight < 0) throw new ArgumentOutOfRangeException("pixelWidth");
            width = pixelWidth;
            height = pixelHeight;
            pixels = new int[pixelWidth * pixelHeight];
        }

        public int[] Pixels { get { return pixels; } }

        /// <summary>The phone draws the element here; the stand-in draws nothing.</summary>
        public void Render(UIElement element, Transform transform) { }

        /// <summary>
        /// This does nothing. On the phone it asks for the bitmap to be redrawn on screen after
        /// Pixels change; this stub draws nothing, so there is nothing to redraw.
        /// </summary>
        public void Invalidate() { }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            if (targetStream == null) throw new ArgumentNullException("targetStream");
            bitmap.EncodeJpeg(targetStream, targetWidth, targetHeight, Math.Max(0, Math.Min(100, quality)));
        }

        public static void LoadJpeg(this WriteableBitmap bitmap, Stream sourceStream)
        {
            if (sourceStream == null) throw new ArgumentNullException("sourceStream");
            bitmap.Decode(sourceStream);
        }
    }
}

namespace System.Windows.Media
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Media.Imaging;

    /// <summary>Turns a URI's text into the image source (a BitmapImage) it names.</summary>
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var uri = value as Uri ?? new Uri((string)value, UriKind.RelativeOrAbsolute);
            return new BitmapImage(uri);
        }
    }
}
