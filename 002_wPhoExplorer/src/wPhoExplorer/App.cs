using System.Windows;
using Microsoft.Phone.Controls;

namespace wPhoExplorer
{
    public class App : Application
    {
        #region RootFrame
        /// <summary>
        /// The frame that hosts the app's pages; the start page comes from WMAppManifest.xml.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }
        #endregion // RootFrame

        #region Construction
        public App()
        {
            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }
        #endregion // Construction
    }
}
