// Stands in for the Windows Phone platform: the device's screen. The host may set what the screen
// shows (ARGB pixels, row by row from the top); until then it is black.
using System;

namespace WindowsPhone.Native
{
    public static class Display
    {
        static int[] pixels;

        public static int Width { get { return 480; } }
        public static int Height { get { return 800; } }

        /// <summary>The screen's current contents, Width * Height ARGB pixels.</summary>
        public static int[] Pixels
        {
            get { return pixels ?? (pixels = new int[Width * Height]); }
            set
            {
                if (value == null || value.Length != Width * Height)
                    throw new ArgumentException("The screen holds " + (Width * Height) + " pixels.");
                pixels = value;
            }
        }
    }
}
