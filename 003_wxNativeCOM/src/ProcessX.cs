using System;
using WindowsPhone.Native;

namespace wxNativeCOM
{
    public class ProcessX
    {
        /// <summary>
        /// Captures the screen into a GDI bitmap (3 bytes a pixel); free hBitmap with DeleteObject.
        /// </summary>
        public static void CaptureScreen(out IntPtr hBitmap, out int lenBitsOfScreen, out IntPtr bitmapAddress)
        {
            if (!CoreDll.CaptureScreen(out hBitmap, out lenBitsOfScreen, out bitmapAddress))
                throw new InvalidOperationException(SystemX.GetErrorMessage(CoreDll.GetLastError()));
        }

        public static bool DeleteObject(IntPtr hObject)
        {
            return CoreDll.DeleteObject(hObject);
        }
    }
}
