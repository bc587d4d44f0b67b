using System;

namespace wxNativeCOM
{
    public delegate void CopyDelegate(IntPtr source, byte[] destination, int startIndex, int length);
}
