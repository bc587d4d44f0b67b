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

        /// <summary>"#AARRGGBB", "#RRGGBB", "#RGB" or a name of Colors.</summary>
        internal static Color Parse(string s)
        {
            s = s.Trim();
            if (s.StartsWith("#"))
            {
                var h = s.Substring(1);
                if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
                if (h.Length == 6) h = "FF" + h;
                uint v = uint.Parse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            var p = typeof(Colors).GetProperty(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (p == null) throw new FormatException("Not a colour: " + s);
            return (Color)p.GetValue(null, null);
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Yellow { get { return Color.FromArgb(255, 255, 255, 0); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Purple { get { return Color.FromArgb(255, 128, 0, 128); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color DarkGray { get { return Color.FromArgb(255, 169, 169, 169); } }
        public static Color LightGray { get { return Color.FromArgb(255, 211, 211, 211); } }
        public static Color Brown { get { return Color.FromArgb(255, 165, 42, 42); } }
        public static Color Cyan { get { return Color.FromArgb(255, 0, 255, 255); } }
        public static Color Magenta { get { return Color.FromArgb(255, 255, 0, 255); } }
    }

    public abstract class Brush : DependencyObject
    {
        public double Opacity { get; set; }
        public Transform Transform { get; set; }
        protected Brush() { Opacity = 1; }
    }

    public sealed class SolidColorBrush : Brush
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(SolidColorBrush), null);
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public override string ToString() { return Color.ToString(); }
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }
    public enum AlignmentX { Left, Center, Right }
    public enum AlignmentY { Top, Center, Bottom }

    public abstract class TileBrush : Brush
    {
        public Stretch Stretch { get; set; }
        public AlignmentX AlignmentX { get; set; }
        public AlignmentY AlignmentY { get; set; }
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; private set; }
        public override string ToString() { return Source; }
    }

    public abstract class GeneralTransform : DependencyObject
    {
        public Point Transform(Point point) { Point r; TryTransform(point, out r); return r; }
        public virtual bool TryTransform(Point inPoint, out Point outPoint) { outPoint = inPoint; return true; }
        public virtual GeneralTransform Inverse { get { return this; } }
    }

    public abstract class Transform : GeneralTransform { }

    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
        public override bool TryTransform(Point p, out Point o) { o = new Point(p.X + X, p.Y + Y); return true; }
    }

    public sealed class ScaleTransform : Transform
    {
        public ScaleTransform() { ScaleX = 1; ScaleY = 1; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public sealed class CompositeTransform : Transform
    {
        public CompositeTransform() { ScaleX = 1; ScaleY = 1; }
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public double Rotation { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public abstract class Projection : DependencyObject { }

    public abstract class CacheMode : DependencyObject { }

    public abstract class Geometry : DependencyObject { }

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

        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            return new UIElement[0];
        }

        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Rect intersectingRect, UIElement subtree)
        {
            return new UIElement[0];
        }
    }
}

namespace System.Windows.Media.Animation
{
    public enum FillBehavior { HoldEnd, Stop }

    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public TimeSpan? BeginTime { get; set; }
        public bool AutoReverse { get; set; }
        public FillBehavior FillBehavior { get; set; }
        public event EventHandler Completed;
        internal void RaiseCompleted() { var h = Completed; if (h != null) h(this, EventArgs.Empty); }
    }

    /// <summary>No animation runs: Begin completes at once (on the UI thread).</summary>
    public sealed class Storyboard : Timeline
    {
        readonly List<Timeline> children = new List<Timeline>();
        public IList<Timeline> Children { get { return children; } }
        public void Begin() { Deployment.Current.Dispatcher.BeginInvoke(new Action(RaiseCompleted)); }
        public void Stop() { }
        public void Pause() { }
        public void Resume() { }
        public static void SetTarget(Timeline element, DependencyObject value) { }
        public static void SetTargetName(Timeline element, string name) { }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { }
    }

}

namespace System.Windows.Ink
{
    public sealed class Stroke : DependencyObject { }
}

namespace System.Windows.Documents
{
    public abstract class TextElement : DependencyObject { }
    public abstract class Inline : TextElement { }
    public sealed class Run : Inline { public string Text { get; set; } }
    public sealed class LineBreak : Inline { }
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
        public int LineNumber { get; internal set; }
        public int LinePosition { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

}
