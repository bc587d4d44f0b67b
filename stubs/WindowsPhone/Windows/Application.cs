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
            return s == null ? null : new StreamResourceInfo(s, null);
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
                return new StreamResourceInfo(ms, null);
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

        /// <summary>The phone's theme (dark, blue accent) as the app reads it from Resources.</summary>
        static void AddThemeResources(ResourceDictionary r)
        {
            r["PhoneAccentBrush"] = new SolidColorBrush(Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2));
            r["PhoneForegroundBrush"] = new SolidColorBrush(Colors.White);
            r["PhoneBackgroundColor"] = Colors.Black;
            r["PhoneFontFamilyNormal"] = new FontFamily("Segoe WP");
            r["PhoneFontSizeNormal"] = 20.0;
        }
        #endregion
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
        public StreamResourceInfo(Stream stream, string contentType) { Stream = stream; }
        public Stream Stream { get; private set; }
    }
}
