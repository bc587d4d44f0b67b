using System;

namespace dorriVan
{
    public static class GuidExtensions
    {
        // Methods

        public static long ToInt64(this Guid value)
        {
            var data = value.ToByteArray();
            long result = BitConverter.ToInt64(data, 0);
            return result;
        }
    }
}
