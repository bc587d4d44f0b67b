/*
 * Opens one of three companion apps, each identified by a fixed Guid. If SystemX reports the app
 * installed, it is launched with the "_default" task. Otherwise the user is asked whether to
 * download it, and on OK a store page opens in the browser. The three methods differ only in the
 * Guid they check.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using dorriVan;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Scheduler;
using wxNativeCOM;


namespace wPhoController
{
    public class wPhoCommon
    {

        public static void wPhoManagerOpen()
        {
            Guid guid = new Guid("0c5fd6ca-fa23-40cb-b368-fe9877136ba4");
            if (SystemX.XapIsInstalled(guid))
                SystemX.Launch(guid, "_default");
            else if (MessageBox.Show("Application is not installed. Would you download from renleRia ?", "Question", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                Helper.OpenBrowser(@"http://apps.example/store/wp");
        }
        
        public static void wPhoExplorerOpen()
        {
            Guid guid = new Guid("7f565b9f-8843-55f6-b95e-bf12d9be09f1");
            if (SystemX.XapIsInstalled(guid))
                SystemX.Launch(guid, "_default");
            else if (MessageBox.Show("Application is not installed. Would you download from renleRia ?", "Question", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                Helper.OpenBrowser(@"http://apps.example/store/wp");
        }

        public static void wPhoStatusOpen()
        {
            Guid guid = new Guid("ba2c82b0-b22d-49fb-9e35-ff6909d91161");
            if (SystemX.XapIsInstalled(guid))
                SystemX.Launch(guid, "_default");
            else if (MessageBox.Show("Application is not installed. Would you download from renleRia ?", "Question", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                Helper.OpenBrowser(@"http://apps.example/store/wp");
        }
    }

}
