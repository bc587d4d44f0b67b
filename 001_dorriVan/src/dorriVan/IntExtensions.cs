/*
 * Builds a Guid whose first 8 bytes hold the long, in platform byte order, with the rest zero. On
 * a little-endian platform, 1 becomes 00000001-0000-0000-0000-000000000000.
 */
using System;

namespace dorriVan
{
    public static class IntExtensions
    {
        // Methods
        public static Guid ToGuid(this long value)
        {
            byte[] buffer = new byte[0x10];
            BitConverter.GetBytes(value).CopyTo(buffer, 0);
            return new Guid(buffer);
        }
    }
}
