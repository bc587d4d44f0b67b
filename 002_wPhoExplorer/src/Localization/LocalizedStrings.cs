/*
 * Hands out one shared AppResources instance through the property I, so every LocalizedStrings
 * object returns the same resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Resources;


namespace Localization
{
    public class LocalizedStrings
    {
        private static AppResources localizedResources = new AppResources();

        public AppResources I
        {
            get { return localizedResources; }
        }

        public LocalizedStrings()
        {

        }
    }
}
