// Stands in for the Windows Phone platform: the base of the image sources (bitmaps live beside it).
using System;

namespace System.Windows.Media
{
    public abstract class ImageSource : DependencyObject
    {
        protected ImageSource() { }
    }
}
