// Stands in for the Windows Phone platform: the conversions of XAML text (and of bound values) to the
// types of properties, the reading of embedded resources, and the controls' theme (Themes/generic.xaml).
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows.Xaml
{
    internal static class XamlConvert
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        /// <summary>Makes value fit type (text parsed, numbers widened, anything to text); throws ArgumentException if it can't.</summary>
        public static object Coerce(object value, Type type)
        {
            if (value == null || type == null || type == typeof(object) || type.IsInstanceOfType(value)) return value;
            var u = Nullable.GetUnderlyingType(type);
            if (u != null) return Coerce(value, u);
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            var s = value as string;
            if (s != null) return FromString(s, type, null);
            if (value is Uri && typeof(ImageSource).IsAssignableFrom(type)) return MakeImage((Uri)value, type);
            if (value is Color && type.IsAssignableFrom(typeof(SolidColorBrush))) return new SolidColorBrush((Color)value);
            if (type.IsEnum && value is IConvertible) return Enum.ToObject(type, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
            {
                try { return Convert.ChangeType(value, type, inv); }
                catch (Exception ex) { throw new ArgumentException("Value " + value + " does not fit " + type.Name + ".", ex); }
            }
            throw new ArgumentException("A value of type " + value.GetType().Name + " does not fit " + type.Name + ".");
        }

        public static object FromString(string s, Type type, XElement el)
        {
            var u = Nullable.GetUnderlyingType(type);
            if (u != null) return FromString(s, u, el);
            if (type == typeof(string) || type == typeof(object)) return s;
            s = s.Trim();
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (type == typeof(bool)) return bool.Parse(s);
            if (type == typeof(double)) return ParseDouble(s);
            if (type == typeof(int)) return int.Parse(s, inv);
            if (type == typeof(Thickness)) { var d = Numbers(s); return d.Length == 1 ? new Thickness(d[0]) : d.Length == 2 ? new Thickness(d[0], d[1], d[0], d[1]) : new Thickness(d[0], d[1], d[2], d[3]); }
            if (type == typeof(GridLength))
            {
                if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
                if (s.EndsWith("*")) return new GridLength(s.Length == 1 ? 1 : ParseDouble(s.TrimEnd('*')), GridUnitType.Star);
                return new GridLength(ParseDouble(s));
            }
            if (type.IsAssignableFrom(typeof(SolidColorBrush))) return new SolidColorBrush(Color.Parse(s));
            if (type == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
            if (typeof(ImageSource).IsAssignableFrom(type)) return MakeImage(new Uri(s, UriKind.RelativeOrAbsolute), type);
            if (type == typeof(Type)) return el == null ? null : XamlLoader.ResolveTypeName(s, el, null);
            // Only the types listed above are converted from text here. Other types the platform
            // converts from XAML text, such as Point or FontFamily, and types that carry a
            // TypeConverterAttribute end here with a FormatException.
            throw new FormatException("Cannot turn '" + s + "' into " + type.Name + ".");
        }

        static double ParseDouble(string s)
        {
            if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase) || s.Equals("NaN", StringComparison.OrdinalIgnoreCase)) return double.NaN;
            if (s.Equals("Infinity", StringComparison.OrdinalIgnoreCase)) return double.PositiveInfinity;
            return double.Parse(s, NumberStyles.Float, inv);
        }

        static double[] Numbers(string s)
        {
            return s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(ParseDouble).ToArray();
        }

        /// <summary>A bitmap of the imaging namespace for a URI (as the phone's type converter makes it).</summary>
        static object MakeImage(Uri uri, Type type)
        {
            var bi = typeof(XamlConvert).Assembly.GetType("System.Windows.Media.Imaging.BitmapImage");
            if (bi == null || !type.IsAssignableFrom(bi)) throw new FormatException("No image type for " + uri);
            return Activator.CreateInstance(bi, uri);
        }
    }

    /// <summary>Embedded resources addressed the phone's way.</summary>
    internal static class Resources
    {
        /// <summary>"/Asm;component/path" gives Asm and path; "path" or "/path" gives the default assembly.</summary>
        public static bool Split(Uri uri, Assembly fallback, out Assembly asm, out string path)
        {
            string s = uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString;
            int q = s.IndexOf('?');
            if (q >= 0) s = s.Substring(0, q);
            s = s.Replace('\\', '/').TrimStart('/');
            int c = s.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            asm = fallback;
            if (c >= 0)
            {
                string name = s.Substring(0, c);
                s = s.Substring(c + 11);
                asm = FindAssembly(name);
                if (asm == null) { path = s; return false; }
            }
            path = Uri.UnescapeDataString(s);
            return true;
        }

        public static Assembly FindAssembly(string name)
        {
            var a = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => !x.IsDynamic && string.Equals(x.GetName().Name, name, StringComparison.OrdinalIgnoreCase));
            if (a != null) return a;
            try { return Assembly.Load(new AssemblyName(name)); }
            catch (Exception) { return null; }
        }

        /// <summary>The resource named path (matching '/' and '\' and case loosely).</summary>
        public static Stream Open(Assembly asm, string path)
        {
            if (asm == null || path == null) return null;
            var s = asm.GetManifestResourceStream(path);
            if (s != null) return s;
            string want = path.Replace('\\', '/').TrimStart('/');
            foreach (var n in asm.GetManifestResourceNames())
                if (string.Equals(n.Replace('\\', '/'), want, StringComparison.OrdinalIgnoreCase)) return asm.GetManifestResourceStream(n);
            return null;
        }

        public static string ReadText(Assembly asm, string path)
        {
            using (var s = Open(asm, path))
            {
                if (s == null) return null;
                using (var r = new StreamReader(s)) return r.ReadToEnd();
            }
        }
    }

    /// <summary>Themes/generic.xaml of each assembly: the default style of its controls.</summary>
    internal static class Themes
    {
        static readonly ConcurrentDictionary<Assembly, ResourceDictionary> themes = new ConcurrentDictionary<Assembly, ResourceDictionary>();

        public static Style StyleFor(Type key)
        {
            if (key == null) return null;
            var dict = themes.GetOrAdd(key.Assembly, Load);
            return dict == null ? null : dict[key] as Style;
        }

        static ResourceDictionary Load(Assembly asm)
        {
            var text = Resources.ReadText(asm, "Themes/generic.xaml");
            if (text == null) return new ResourceDictionary();
            return XamlLoader.Load(text, null, asm) as ResourceDictionary ?? new ResourceDictionary();
        }

        public static void ApplyThemeStyle(FrameworkElement e, Style style)
        {
            foreach (var setter in style.Setters.OfType<Setter>())
            {
                var dp = setter.ResolveProperty(e.GetType());
                if (dp != null && !e.HasLocalValue(dp)) e.SetValue(dp, setter.Value);
            }
        }
    }
}
