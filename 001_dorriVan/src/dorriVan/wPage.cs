/*
 * Base page whose constructor sets up the logger. On each navigation to the page it attaches a
 * progress indicator and recolors the application bar from app resources. Helpers let derived
 * pages rename application bar buttons and menu items by their current text, and add icon buttons
 * at the start or the end of the bar.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Threading;
using System.Windows.Navigation;
using System.Xml.Serialization;


namespace dorriVan
{
    /// <summary>
    /// Base Page: Extending the PhoneApplicationPage with application bar helpers
    /// </summary>
    public class wPage : PhoneApplicationPage
    {
        //-----------------------------------------------------------------------//
        // Contructor
        //-----------------------------------------------------------------------//
        public wPage()
            : base()
        {
            // Runs before the body of any derived constructor, such as its InitializeComponent
            // call.
            wLogger.Initialize();
        }
        ~wPage()
        {
        }

        //-----------------------------------------------------------------------//
        // Events
        //-----------------------------------------------------------------------//
        #region OnNavigatedTo
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            try
            {
                base.OnNavigatedTo(e);
                wLogger.SetProgressIndicator(this);

                // Colors are applied only when the page has an application bar and a TitleColor
                // resource. Any exception, such as a failed cast to Color, goes to wLogger instead
                // of out of the navigation.
                if ((ApplicationBar != null) && (Application.Current.Resources["TitleColor"] != null))
                {
                    ApplicationBar.ForegroundColor = (Color)Application.Current.Resources["TitleColor"];
                    ApplicationBar.BackgroundColor = (Color)Application.Current.Resources["PhoneBackgroundColor"];
                }
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }
        #endregion
        
        #region Application bar

        /// <summary>
        /// Change the text of an Appbar Item
        /// </summary>
        public void SetAppBarIconButton(string origText, string tranText) 
        {
            // ApplicationBar must not be null. Matching ignores case and surrounding spaces, so
            // origText " Save " matches a button whose text is "save". Only the first match is
            // renamed, and if nothing matches the bar is unchanged.
            foreach (ApplicationBarIconButton abi in this.ApplicationBar.Buttons)
            {
                if (abi.Text.Trim().ToLower() == origText.Trim().ToLower()) {
                    abi.Text = tranText;
                    break;
                }
            }
        }

        /// <summary>
        /// Add an AppBar Button
        /// </summary>
        public void AddAppBarIconButton(string text,EventHandler clickEvent, string iconUri, bool asFirst = false)
        {
            ApplicationBarIconButton tmpIconButton = new ApplicationBarIconButton();
            // iconUri must be a relative path, since an absolute one makes the Uri constructor
            // throw.
            tmpIconButton.IconUri = new Uri(iconUri, UriKind.Relative);                                                    
            tmpIconButton.Text = text;
            tmpIconButton.Click += new EventHandler(clickEvent);
            
            // With asFirst the new button goes in at index 0 and the existing buttons shift right;
            // otherwise it is added last.
            if (asFirst) {
                base.ApplicationBar.Buttons.Insert(0,tmpIconButton);
            }
            else {
                base.ApplicationBar.Buttons.Add(tmpIconButton);
            }
        }

        /// <summary>
        /// Change the text of an Appbar Item
        /// </summary>
        public void SetAppBarMenuItems(string origText, string tranText)
        {
            // Uses the same trimmed, case-insensitive, first-match rule as SetAppBarIconButton,
            // applied to menu items.
            foreach (ApplicationBarMenuItem abm in this.ApplicationBar.MenuItems)
            {
                if (abm.Text.Trim().ToLower() == origText.Trim().ToLower())
                {
                    abm.Text = tranText;
                    break;
                }
            }
        }

        #endregion



    }
}
