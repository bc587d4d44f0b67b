/*
 * Reads the first 8 bytes of a Guid as a long and drops the other 8, so only Guids built by
 * IntExtensions.ToGuid round-trip.
 */
using System;

namespace dorriVan
{
    public static class GuidExtensions
    {
        // Methods

        public static long ToInt64(this Guid value)
        {
            var data = value.ToByteArray();
            return BitConverter.ToInt64(data, 0);
        }
    }
}
