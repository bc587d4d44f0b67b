// Stands in for the Windows Phone platform: the application object (its resources with the phone's
// theme values, its root visual, its content files) and the message box (answered by the host).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Resources;

namespace System.Windows
{
    public class Application
    {
        static Application current;
        UIElement rootVisual;

        public Application()
        {
            current = this;
            Resources = new ResourceDictionary();
            AddThemeResources(Resources);
        }

        public static Application Current { get { return current; } }

        public ResourceDictionary Resources { get; set; }

        public UIElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                if (rootVisual == value) return;
                var old = rootVisual;
                rootVisual = value;
                if (old != null && old.isLoaded) old.GoDead();
                if (value != null) value.GoLive();
            }
        }

        public SilverlightHost Host { get { return new SilverlightHost(); } }
        public System.Collections.Generic.IList<object> ApplicationLifetimeObjects { get { return lifetimeObjects; } }
        readonly System.Collections.Generic.List<object> lifetimeObjects = new System.Collections.Generic.List<object>();

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseStartup() { var h = Startup; if (h != null) h(this, new StartupEventArgs()); }
        internal void RaiseExit() { var h = Exit; if (h != null) h(this, EventArgs.Empty); }

        /// <summary>Gives an exception that UI work let through to UnhandledException; true when handled there.</summary>
        internal bool RaiseUnhandled(Exception ex)
        {
            var h = UnhandledException;
            if (h == null) return false;
            var e = new ApplicationUnhandledExceptionEventArgs(ex, false);
            h(this, e);
            return e.Handled;
        }

        public void Terminate() { RaiseExit(); WindowsPhone.Host.Ui.RaiseAppClosed(); }

        #region Resources of the app
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.XamlLoader.LoadComponent(component, resourceLocator);
        }

        /// <summary>The app's content file named by a relative URI (an embedded resource of the app's assembly
        /// named by its path), or "/Asm;component/path" of another assembly; null when there is none.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            if (uriResource == null) throw new ArgumentNullException("uriResource");
            Assembly asm;
            string path;
            if (!Xaml.Resources.Split(uriResource, AppAssembly, out asm, out path)) return null;
            var s = Xaml.Resources.Open(asm, path);
            if (s == null && asm != AppAssembly) return null;
            if (s == null)
                foreach (var a in new[] { Assembly.GetEntryAssembly() }.Concat(AppDomain.CurrentDomain.GetAssemblies()).Where(a => a != null && a != asm && !a.IsDynamic && !IsPlatform(a)))
                    if ((s = Xaml.Resources.Open(a, path)) != null) break;
            return s == null ? null : new StreamResourceInfo(s, ContentType(path));
        }

        /// <summary>The file at uriResource inside the zip of zipPackageStreamResourceInfo; null when absent.</summary>
        public static StreamResourceInfo GetResourceStream(StreamResourceInfo zipPackageStreamResourceInfo, Uri uriResource)
        {
            if (zipPackageStreamResourceInfo == null) throw new ArgumentNullException("zipPackageStreamResourceInfo");
            if (uriResource == null) throw new ArgumentNullException("uriResource");
            string want = (uriResource.IsAbsoluteUri ? uriResource.AbsolutePath : uriResource.OriginalString).Replace('\\', '/').TrimStart('/');
            want = Uri.UnescapeDataString(want);
            var src = zipPackageStreamResourceInfo.Stream;
            if (src.CanSeek) src.Position = 0;
            using (var zip = new ZipArchive(src, ZipArchiveMode.Read, true))
            {
                var entry = zip.Entries.FirstOrDefault(e => string.Equals(e.FullName.Replace('\\', '/'), want, StringComparison.OrdinalIgnoreCase));
                if (entry == null) return null;
                var ms = new MemoryStream();
                using (var es = entry.Open()) es.CopyTo(ms);
                ms.Position = 0;
                return new StreamResourceInfo(ms, ContentType(want));
            }
        }

        static Assembly AppAssembly
        {
            get { return current != null && current.GetType() != typeof(Application) ? current.GetType().Assembly : Assembly.GetEntryAssembly(); }
        }

        static bool IsPlatform(Assembly a)
        {
            var n = a.GetName().Name;
            return n.StartsWith("System.") || n.StartsWith("Microsoft.") || n == "mscorlib" || n == "netstandard" || n == "WindowsPhone";
        }

        static string ContentType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".xml": return "text/xml";
                case ".txt": return "text/plain";
                case ".xaml": return "application/xaml+xml";
                case ".zip": case ".xap": return "application/zip";
                default: return "application/octet-stream";
            }
        }

        /// <summary>The phone's theme (dark, blue accent) as the app reads it from Resources.</summary>
        static void AddThemeResources(ResourceDictionary r)
        {
            var accent = Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2);
            var fg = Colors.White;
            var bg = Colors.Black;
            r["PhoneAccentColor"] = accent;
            r["PhoneAccentBrush"] = new SolidColorBrush(accent);
            r["PhoneForegroundColor"] = fg;
            r["PhoneForegroundBrush"] = new SolidColorBrush(fg);
            r["PhoneBackgroundColor"] = bg;
            r["PhoneBackgroundBrush"] = new SolidColorBrush(bg);
            r["PhoneContrastForegroundColor"] = bg;
            r["PhoneContrastForegroundBrush"] = new SolidColorBrush(bg);
            r["PhoneContrastBackgroundColor"] = fg;
            r["PhoneContrastBackgroundBrush"] = new SolidColorBrush(fg);
            r["PhoneChromeColor"] = Color.FromArgb(0xFF, 0x1F, 0x1F, 0x1F);
            r["PhoneChromeBrush"] = new SolidColorBrush(Color.FromArgb(0xFF, 0x1F, 0x1F, 0x1F));
            r["PhoneSubtleColor"] = Color.FromArgb(0x99, 0xFF, 0xFF, 0xFF);
            r["PhoneSubtleBrush"] = new SolidColorBrush(Color.FromArgb(0x99, 0xFF, 0xFF, 0xFF));
            r["PhoneDisabledColor"] = Color.FromArgb(0x66, 0xFF, 0xFF, 0xFF);
            r["PhoneDisabledBrush"] = new SolidColorBrush(Color.FromArgb(0x66, 0xFF, 0xFF, 0xFF));
            r["PhoneTextBoxColor"] = Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF);
            r["PhoneTextBoxBrush"] = new SolidColorBrush(Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF));
            r["PhoneBorderColor"] = Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF);
            r["PhoneBorderBrush"] = new SolidColorBrush(Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF));
            r["PhoneSemitransparentColor"] = Color.FromArgb(0xAA, 0x00, 0x00, 0x00);
            r["PhoneSemitransparentBrush"] = new SolidColorBrush(Color.FromArgb(0xAA, 0x00, 0x00, 0x00));
            r["TransparentBrush"] = new SolidColorBrush(Colors.Transparent);
            r["PhoneDarkThemeVisibility"] = Visibility.Visible;
            r["PhoneLightThemeVisibility"] = Visibility.Collapsed;
            r["PhoneFontFamilyNormal"] = new FontFamily("Segoe WP");
            r["PhoneFontFamilyLight"] = new FontFamily("Segoe WP Light");
            r["PhoneFontFamilySemiLight"] = new FontFamily("Segoe WP SemiLight");
            r["PhoneFontFamilySemiBold"] = new FontFamily("Segoe WP Semibold");
            r["PhoneFontSizeSmall"] = 18.667;
            r["PhoneFontSizeNormal"] = 20.0;
            r["PhoneFontSizeMedium"] = 22.667;
            r["PhoneFontSizeMediumLarge"] = 25.333;
            r["PhoneFontSizeLarge"] = 32.0;
            r["PhoneFontSizeExtraLarge"] = 42.667;
            r["PhoneFontSizeExtraExtraLarge"] = 72.0;
            r["PhoneFontSizeHuge"] = 186.667;
            r["PhoneHorizontalMargin"] = new Thickness(12, 0, 12, 0);
            r["PhoneMargin"] = new Thickness(12);
            r["PhoneTouchTargetOverhang"] = new Thickness(12);
        }
        #endregion
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public sealed class SilverlightHost
    {
        public Content Content { get { return new Content(); } }
    }

    public sealed class Content
    {
        public double ActualWidth { get { return 480; } }
        public double ActualHeight { get { return 800; } }
    }

    /// <summary>Shows its text to the host and returns the host's answer (WindowsPhone.Host.Ui.MessageBoxAnswerer).</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) { return Show(messageBoxText, "", MessageBoxButton.OK); }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return WindowsPhone.Host.Ui.ShowMessage(messageBoxText ?? "", caption ?? "", button);
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType) { Stream = stream; ContentType = contentType; }
        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }
    }
}
