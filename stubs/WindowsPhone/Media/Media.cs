// Stands in for the Windows Phone platform: colours, brushes, transforms and the element-tree walker.
// Nothing is drawn: these only keep their values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }

        public override string ToString() { return "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2"); }

        public static bool operator ==(Color a, Color b) { return a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object o) { return o is Color && (Color)o == this; }
        public override int GetHashCode() { return (A << 24) | (R << 16) | (G << 8) | B; }

        /// <summary>A name of Colors.</summary>
        internal static Color Parse(string s)
        {
            var p = typeof(Colors).GetProperty(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (p == null) throw new FormatException("Not a colour: " + s);
            return (Color)p.GetValue(null, null);
        }
    }

    /// <summary>
    /// Only Black, White and Transparent exist here, while the platform's Colors also has Red,
    /// Blue, Green, Yellow and others, so Parse throws a FormatException for those names in this
    /// stub.
    /// </summary>
    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }

    public abstract class Brush : DependencyObject { }

    public sealed class SolidColorBrush : Brush
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(SolidColorBrush), null);
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public override string ToString() { return Color.ToString(); }
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; private set; }
        public override string ToString() { return Source; }
    }

    public abstract class Transform : DependencyObject { }

    /// <summary>
    /// X and Y are plain properties here, while the platform's TranslateTransform backs them with
    /// XProperty and YProperty, so bindings, styles and animations can't reach them.
    /// </summary>
    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>Walks the element tree: panels' children, borders' child, content, applied templates,
    /// list item containers and popups' child.</summary>
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            var u = reference as UIElement;
            return u == null ? 0 : u.VisualChildren.Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            var u = reference as UIElement;
            if (u == null) throw new ArgumentOutOfRangeException("childIndex");
            return u.VisualChildren.ElementAt(childIndex);
        }

        public static DependencyObject GetParent(DependencyObject reference)
        {
            var u = reference as UIElement;
            return u == null ? null : u.VisualParent;
        }

        public static IEnumerable<Popup> GetOpenPopups() { return Popup.OpenPopups; }
    }
}

// The namespaces below hold nothing the project calls; its files name them in usings.
namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Empty here: the platform's Storyboard has Begin, Stop and Children, none of which this stub
    /// offers.
    /// </summary>
    public sealed class Storyboard : DependencyObject { }
}

namespace System.Windows.Ink
{
    public sealed class Stroke : DependencyObject { }
}

namespace System.Windows.Documents
{
    public abstract class TextElement : DependencyObject { }
}

namespace System.Windows.Automation.Peers
{
    public abstract class AutomationPeer : DependencyObject { }
}

namespace System.Windows.Markup
{
    public class XamlParseException : Exception
    {
        public XamlParseException() { }
        public XamlParseException(string message) : base(message) { }
        public XamlParseException(string message, Exception innerException) : base(message, innerException) { }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

}
