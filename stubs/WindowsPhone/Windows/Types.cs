// Stands in for the Windows Phone platform: the small value types and enums of the element tree.
using System;
using System.Globalization;

namespace System.Windows
{
    public enum Visibility { Visible = 0, Collapsed = 1 }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextAlignment { Center = 0, Left = 1, Right = 2, Justify = 3 }
    public enum TextWrapping { Wrap = 1, NoWrap = 2 }
    public enum TextTrimming { None = 0, WordEllipsis = 1 }
    public enum FlowDirection { LeftToRight, RightToLeft }
    public enum GridUnitType { Auto, Pixel, Star }
    public enum MessageBoxButton { OK = 0, OKCancel = 1 }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public struct Size
    {
        public Size(double width, double height) : this() { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
        public static Size Empty { get { return new Size(double.NegativeInfinity, double.NegativeInfinity); } }
        public bool IsEmpty { get { return Width < 0; } }
        public override string ToString() { return Width.ToString(CultureInfo.InvariantCulture) + "," + Height.ToString(CultureInfo.InvariantCulture); }
    }

    public struct Point
    {
        public Point(double x, double y) : this() { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        public override string ToString() { return X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture); }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) : this() { X = x; Y = y; Width = width; Height = height; }
        public Rect(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }
        public Rect(Point a, Point b) : this(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y)) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }
        public bool Contains(Point p) { return p.X >= X && p.X <= Right && p.Y >= Y && p.Y <= Bottom; }
    }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double left, double top, double right, double bottom) : this() { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public override string ToString() { return Left + "," + Top + "," + Right + "," + Bottom; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public CornerRadius(double topLeft, double topRight, double bottomRight, double bottomLeft) : this()
        { TopLeft = topLeft; TopRight = topRight; BottomRight = bottomRight; BottomLeft = bottomLeft; }
        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel) { }
        public GridLength(double value, GridUnitType type) : this() { Value = value; GridUnitType = type; }
        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }
        public static GridLength Auto { get { return new GridLength(1, GridUnitType.Auto); } }
        public bool IsAuto { get { return GridUnitType == GridUnitType.Auto; } }
        public bool IsStar { get { return GridUnitType == GridUnitType.Star; } }
        public bool IsAbsolute { get { return GridUnitType == GridUnitType.Pixel; } }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this() { TimeSpan = timeSpan; HasTimeSpan = true; }
        public TimeSpan TimeSpan { get; private set; }
        public bool HasTimeSpan { get; private set; }
        public static Duration Automatic { get { return new Duration(); } }
        public static implicit operator Duration(TimeSpan t) { return new Duration(t); }
    }

    public struct FontWeight
    {
        internal int Weight;
        public override string ToString() { return Weight.ToString(); }
    }

    public static class FontWeights
    {
        public static FontWeight Normal { get { return new FontWeight { Weight = 400 }; } }
        public static FontWeight Bold { get { return new FontWeight { Weight = 700 }; } }
        public static FontWeight SemiBold { get { return new FontWeight { Weight = 600 }; } }
        public static FontWeight Light { get { return new FontWeight { Weight = 300 }; } }
    }

    public struct FontStyle
    {
        internal int Style;
    }

    public static class FontStyles
    {
        public static FontStyle Normal { get { return new FontStyle(); } }
        public static FontStyle Italic { get { return new FontStyle { Style = 2 }; } }
    }
}
