/*
 * Finds the media library name of a photo chosen with a photo task. It scans the library for a
 * picture of the same byte length whose first 100 bytes match, and returns an empty string when
 * none does.
 */
using System;
using System.IO;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;

namespace dorriVan
{
    public static class PhotoResultExtension
    {
        public static String GetFileName(this PhotoResult picture)
        {
            Stream pictureStream = picture.ChosenPhoto;
            Int64 pictureLength = picture.ChosenPhoto.Length;
            MediaLibrary library = new MediaLibrary();
            String fileName = String.Empty;

            for (int i = 0; i < library.Pictures.Count; i++)
            {
                using (Stream libraryPictureStream = library.Pictures[i].GetImage())
                {
                    // Comparing lengths first avoids reading bytes from most non-matching pictures.
                    if (libraryPictureStream.Length == pictureLength)
                    {
                        if (IsStreamEqual(libraryPictureStream, pictureStream, 100))
                        {
                            fileName = library.Pictures[i].Name;
                            break;
                        }
                    }
                }
            }
            library.Dispose();
            return fileName;
        }

        public static bool IsStreamEqual(Stream a, Stream b, int precision)
        {
            if (a == null || b == null) return false;
            // Both streams are rewound and then left moved forward. Only the first precision bytes
            // are compared, so two 5000-byte streams that differ at byte 200 count as equal with
            // precision 100.
            if (a.Length != b.Length) return false;
            a.Position = 0;
            b.Position = 0;

            int i;
            Int32 compared = 0;
            while ((i = a.ReadByte()) >= 0 && compared < precision)
            {
                if (i != b.ReadByte())
                    return false;
                compared++;
            }
            return true;
        }    
    }
}
