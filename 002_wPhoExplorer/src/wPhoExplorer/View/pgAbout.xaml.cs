/*
 * Fills the about page when it is built: thanks text comes from the packaged Thanks.txt resource,
 * and a version line from the executing assembly's name. Two buttons hand off to phone tasks, one
 * composing a feedback email with fixed fields and one opening a fixed donation page in the
 * browser.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.IO;
using System.Windows.Resources;

namespace wPhoExplorer.View
{
    public partial class pgAbout : PhoneApplicationPage
    {
        public pgAbout()
        {
            InitializeComponent();

            txThanks.Text = GetThanksText();;

            // The version is read by parsing the assembly's full display name into an
            // AssemblyName.
            string strAssemblyName = Assembly.GetExecutingAssembly().FullName;
            AssemblyName aName = new AssemblyName(strAssemblyName);

            string version = aName.Version.ToString();// Get assembly version
            txVersion.Text = Localization.AppResources.Version + ": " + version;

        }

        static string GetThanksText()
        {
            // Returns an empty string when the resource is not found or its stream cannot be read.
            // Disposing the reader closes the stream.
            StreamResourceInfo sri = Application.GetResourceStream(new Uri("Thanks.txt", UriKind.Relative));
            if (sri != null)
            {
                Stream stream = sri.Stream;
                if (stream.CanRead)
                {
                    using (StreamReader reader = new StreamReader(stream))
                        return reader.ReadToEnd();
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Only forwards to the base page; nothing here depends on navigation.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// Fills a fixed recipient, subject and body. Show opens the system composer, where the
        /// user can still edit or discard the message.
        /// </summary>
        private void btSend_Click(object sender, RoutedEventArgs e)
        {
            // for sending bug reports and suggestions
            EmailComposeTask emailComposeTask = new EmailComposeTask();

            emailComposeTask.To = "feedback@example.com";
            emailComposeTask.Subject = "Sent from wAppStore WP7";
            emailComposeTask.Body = "This is a test mail from Email Composer";

            emailComposeTask.Show();
        }

        /// <summary>
        /// Show hands the fixed URI to the system browser and leaves the app's page.
        /// </summary>
        private void btDonate_Click(object sender, RoutedEventArgs e)
        {
            // for donation
            WebBrowserTask webBrowserTask = new WebBrowserTask();

            webBrowserTask.Uri = new System.Uri("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_HOSTED_BUTTON_ID", UriKind.RelativeOrAbsolute);

            webBrowserTask.Show();
        }
    }
}
