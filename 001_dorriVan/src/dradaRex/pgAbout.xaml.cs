/*
 * Shows the About page. The static Show puts the title, the version label and the application
 * assembly's build version into the navigation URI, and stores the other localized labels in the
 * static qString dictionary. OnNavigatedTo reads both back, so Show must run first; a missing
 * query key or label throws KeyNotFoundException. The page also shows text from the bundled
 * Thanks.txt resource, opens an email draft or a donation page, and saves settings when left.
 */
using System.Reflection;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System;
using System.Collections.Generic;
using Localization;
using System.IO;
using System.Windows.Resources;
using dorriVan;

namespace dradaRex
{
    public partial class pgAbout : PhoneApplicationPage
    {
        /// <summary>
        /// Filled once by Show and shared by every instance of the page.
        /// </summary>
        public static Dictionary<String, String> qString = new Dictionary<string, string>();

        public pgAbout()
        {
            InitializeComponent();
            // The settings bound here are saved in OnNavigatedFrom.
            DataContext = wLogger.I.Settings;
        }

        private static String GetThanksText()
        {
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("Thanks.txt", UriKind.Relative));
            // A missing resource or an unreadable stream gives an empty thanks text.
            if (sri != null)
            {
                Stream myFileStream = sri.Stream;
                if (myFileStream.CanRead)
                {
                    using (StreamReader reader = new StreamReader(myFileStream))
                        return reader.ReadToEnd();
                }
            }
            return String.Empty;
        }


        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            #region ThanksText
            txThanks.Text = GetThanksText();
            #endregion ThanksText
            LayoutGrid.Title = NavigationContext.QueryString["about"];

            String ver = ManifestAppInfo.Info.Version;
            String version = ver + " (" + NavigationContext.QueryString["ver"] + ")";
            txVersion.Text = NavigationContext.QueryString["version"] + ": " + version;


            btSend.Content = qString["writeIdeas"];
            txCheckNews.Text = qString["forNewsCheck"];
            btDonate.Content = qString["makeDonation"];
            txAdvertisment.Text = qString["hateAdvertisment"];
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            wLogger.I.Settings.Save();
        }
       
        private void btSend_Click(object sender, RoutedEventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "support@mail.example";
            emailComposeTask.Subject = "Sent from wAppStore WP7";
            emailComposeTask.Body = "This is a test mail from Email Composer";
            // Opens the phone's email composer with a fixed recipient, subject and body, which the
            // user can still edit or cancel.
            emailComposeTask.Show();
        }

        private void btDonate_Click(object sender, RoutedEventArgs e)
        {
            WebBrowserTask browserTask = new WebBrowserTask();
            browserTask.Uri = new Uri("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID", UriKind.RelativeOrAbsolute);
            // Opens the donation page in the browser.
            browserTask.Show();
        }

        public static void Show(PhoneApplicationPage mainPage)
        {
            // The WantSupport string fills the hateAdvertisment slot.
            Show(mainPage, wAppResources.About, wAppResources.Version, wAppResources.WriteIdeas, wAppResources.WantSupport, wAppResources.MakeDonation, wAppResources.ForNewsCheck);
        }

        static void Show(PhoneApplicationPage mainPage, String about, String version, String writeIdeas, String hateAdvertisment, String makeDonation, String forNewsCheck)
        {
            try
            {
                #region Link to words
                // Labels are stored only while the dictionary is empty, so the first call's
                // strings stay for the life of the app.
                if (qString.Count == 0)
                {
                    qString.Add("writeIdeas", writeIdeas);
                    qString.Add("hateAdvertisment", hateAdvertisment);
                    qString.Add("makeDonation", makeDonation);
                    qString.Add("forNewsCheck", forNewsCheck);
                }
                #endregion
                // The build version comes from the application's assembly, not from the manifest.
                AssemblyName assemblyName = new AssemblyName(Application.Current.GetType().Assembly.FullName);
                String buildVersion = assemblyName.Version.ToString();
                mainPage.NavigationService.Navigate(new Uri("/dradaRex;component/Pages/pgAbout.xaml?ver=" + buildVersion + "&about=" + about + "&version=" + version, UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex) { wLogger.I.Exception = ex; }
        }
    }
}
