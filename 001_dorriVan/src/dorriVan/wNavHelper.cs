/*
 * Moves between pages of the application's root frame by view name, runs a callback once the next
 * navigation completes, goes back when possible and drops the last back-stack entry.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Serialization;
using Microsoft.Phone.Controls;
using dorriVan;

namespace dorriVan
{
    public class wNavHelper
    {
        public static void Navigate(string viewName, string paramString = "", Action asyncResult = null)
		{
			Action action = null; 
			try { 
					action = (() =>
                {
					try { NavigatedEventHandler eh = null;
					// The handler removes itself on its first call, so asyncResult runs once, for
					// this navigation only.
					eh = (sender, e) => { if (asyncResult != null) { asyncResult(); } 
						NavigationService.Navigated -= eh; 
					}
					; 
						NavigationService.Navigated += eh;
						// A viewName of "Main" with a paramString of "id=5" gives the relative Uri
						// /Main.xaml?id=5.
						NavigationService.Navigate(new Uri(string.Format("/{0}.xaml?{1}", viewName, paramString), UriKind.Relative)); 
					}
						catch (Exception ex) { wLogger.Notify(ex.Message); }
                });
			Helper.Invoke(action, true); 
			}
			catch (Exception ex) { wLogger.Notify(ex.Message); }
		}
		public static PhoneApplicationFrame NavigationService { get { return (PhoneApplicationFrame)Application.Current.RootVisual; } }
		public static void NavigateBack() 
		{
			if (NavigationService.CanGoBack)
			{
				NavigationService.GoBack();
			} 
		}
		public static void RemoveBack()
		{
			NavigationService.RemoveBackEntry();
		} 
	}
}
