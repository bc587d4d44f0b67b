/*
 * Forwards copies from unmanaged memory into a managed byte array through a static delegate bound
 * to Marshal.Copy.
 */
using System;

namespace wxNativeCOM
{
    public delegate void CopyDelegate(IntPtr source, byte[] destination, int startIndex, int length);

    public class MarshalEx
    {
        static readonly CopyDelegate copy = System.Runtime.InteropServices.Marshal.Copy;

        public static void Copy(IntPtr source, byte[] destination, int startIndex, int length)
        {
            copy(source, destination, startIndex, length);
        }
    }
}
