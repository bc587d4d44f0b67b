/*
 * Copies in 8 KB chunks from the source's current position to its end, writing at the target's
 * current position. Neither stream is rewound, flushed or closed.
 */
using System.IO;

namespace dorriVan
{
    public static class StreamExtensions
    {
        public static void CopyTo(this Stream srcStream, Stream stream)
        {
            byte[] buffer = new byte[8192];
            int count = 0;
            do
            {
                count = srcStream.Read(buffer, 0, buffer.Length);
                // The last pass writes zero bytes when Read returns 0, and that ends the loop.
                stream.Write(buffer, 0, count);
            }
            while (count > 0);
        }
    }
}
