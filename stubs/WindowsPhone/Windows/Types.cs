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
    public enum GridUnitType { Auto, Pixel, Star }
    public enum MessageBoxButton { OK = 0, OKCancel = 1 }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public struct Size
    {
        /// <summary>
        /// No check is made on the values. The platform's Size throws an ArgumentException for a
        /// negative width or height.
        /// </summary>
        public Size(double width, double height) : this() { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
        public override string ToString() { return Width.ToString(CultureInfo.InvariantCulture) + "," + Height.ToString(CultureInfo.InvariantCulture); }
    }

    public struct Point
    {
        public Point(double x, double y) : this() { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        public override string ToString() { return X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture); }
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

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel) { }
        public GridLength(double value, GridUnitType type) : this() { Value = value; GridUnitType = type; }
        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }
        public static GridLength Auto { get { return new GridLength(1, GridUnitType.Auto); } }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this() { TimeSpan = timeSpan; HasTimeSpan = true; }
        public TimeSpan TimeSpan { get; private set; }
        public bool HasTimeSpan { get; private set; }
        public static implicit operator Duration(TimeSpan t) { return new Duration(t); }
    }

    public struct FontWeight
    {
        internal int Weight;
        public override string ToString() { return Weight.ToString(); }
    }

    public static class FontWeights
    {
        public static FontWeight Bold { get { return new FontWeight { Weight = 700 }; } }
    }
}
