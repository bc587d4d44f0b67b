/*
 * Binding converter between brushes and colors. Convert takes the color out of a solid brush, and
 * ConvertBack builds a new solid brush either from a Color or from a hex string read by Parse.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace dorriVan
{
    /// <summary>
    /// Converts back and forth between Brush (SolidColorBrush)
    /// and a Color.
    /// </summary>
    public class BrushToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other brush type, or null, gives fully transparent black, with all four ARGB
            // components zero.
            if (value is SolidColorBrush)
            {
                return (value as SolidColorBrush).Color;
            }
            else
                return Color.FromArgb(0, 0, 0, 0);
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value maps to a transparent brush rather than an error.
            if (value == null)
                return new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

            if (value is Color)
            {
                return new SolidColorBrush((Color)value);
            }
            else if (value is string)
            {
                return new SolidColorBrush(Parse((string)value));
            }
            // Any other input type, such as an int, throws here.
            throw new NotSupportedException("ColorToBurshConverter only supports converting from Color and String");
        }

        /// <summary>
        /// Expects the eight-digit AARRGGBB form with an optional leading '#'. For example,
        /// "#80FF0000" gives alpha 0x80 = 128, red 255, green 0 and blue 0. A six-digit "#FF0000"
        /// throws ArgumentOutOfRangeException from Substring, and non-hex characters throw
        /// FormatException. Anything after the eighth digit is ignored.
        /// </summary>
        static Color Parse(string color)
        {
            int offset = color.StartsWith("#") ? 1 : 0;
            byte alpha = Byte.Parse(color.Substring(0 + offset, 2), System.Globalization.NumberStyles.HexNumber);
            byte red = Byte.Parse(color.Substring(2 + offset, 2), System.Globalization.NumberStyles.HexNumber);
            byte green = Byte.Parse(color.Substring(4 + offset, 2), System.Globalization.NumberStyles.HexNumber);
            byte blue = Byte.Parse(color.Substring(6 + offset, 2), System.Globalization.NumberStyles.HexNumber);
            return Color.FromArgb(alpha, red, green, blue);
        }
    }
}
