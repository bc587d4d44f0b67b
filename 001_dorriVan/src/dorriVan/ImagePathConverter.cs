/*
 * One-way binding converter that turns a string into an image source. Strings containing "http" go
 * through ImageSourceConverter, paths of existing files become a BitmapImage, and anything else
 * gives null.
 */
using System;
using System.Windows.Data;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using Microsoft.Xna.Framework.Media;

namespace dorriVan
{
    public class ImagePathConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null)
                    return null;

                string info = (string)value;
                if (info.IndexOf("http") != -1)
                {
                    ImageSourceConverter converter = new ImageSourceConverter();
                    return converter.ConvertFromString(info) as ImageSource;
                }
                else
                {
                    if (System.IO.File.Exists(info))
                    {
                        // new Uri(info) needs an absolute path. A relative path that exists throws
                        // UriFormatException, which is handled below.
                        return new BitmapImage { UriSource = new Uri(info) };
                    }
                    else
                    {                    
                        return null;
                    }
                }

                
            }
            catch (Exception ex)
            {
                // Non-string values fail the cast and land here too. The user sees the message and
                // the binding gets null.
                MessageBox.Show("ImagePathConverter " + ex.Message);
                return null;
            }
            
        }

        /// <summary>
        /// Converting back is not supported, so a TwoWay binding that writes back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion
    }
}
