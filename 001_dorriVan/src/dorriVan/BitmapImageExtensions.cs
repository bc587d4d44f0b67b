/*
 * Loads a BitmapImage from a string whose prefix picks the source. "isostore:" reads a file from
 * app storage through Storage.I, "medialib:" looks up a picture in the phone's media library by
 * name, and anything else becomes the image's UriSource. Errors are logged through wLogger rather
 * than thrown.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows;
using System.IO;
using Microsoft.Xna.Framework.Media;

namespace dorriVan
{
    public static class BitmapImageExtensions
    {
        public static void SetSource(this BitmapImage bitmap, string imageUrl)
        {
            try
            {
                string path = imageUrl;
                if (string.IsNullOrEmpty(path))
                    return;

                // The prefix test ignores case and needs at least one character after the colon.
                // "isostore:/img/a.png" opens "/img/a.png", while a bare "isostore:" falls through
                // to the Uri branch.
                if (path.Length > 9 && path.ToLower().Substring(0, 9).Equals("isostore:"))
                {
                    using (var file = Storage.I.GetFileStream(path.Substring(9), FileMode.Open, FileAccess.Read))
                    {
                        bitmap.SetSource(file);
                    }
                }
                else
                {
                    // For "medialib:", the rest of the string with its leading slashes removed is
                    // a picture name, so "medialib:/cat.jpg" searches for "cat.jpg".
                    if (path.Length > 9 && path.ToLower().Substring(0, 9).Equals("medialib:"))
                    {
                        //Medialib:whatever
                        string name = path.Substring(9).TrimStart('/');
                        MediaLibrary library = new MediaLibrary();

                        // This is a linear scan. The name match is exact and case-sensitive, and
                        // the first match wins. If nothing matches, the bitmap is left unchanged.
                        for (int i = 0; i < library.Pictures.Count; i++)
                        {
                            Picture pic = library.Pictures[i];
                            if (name == pic.Name)
                            {
                                using (Stream stream = pic.GetImage())
                                {
                                    bitmap.SetSource(stream);
                                }
                                break;
                            }
                        }
                    }
                    else
                        bitmap.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                }
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex; 
            }
        }
    }
}
