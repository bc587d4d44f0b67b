/*
 * Static utilities used by the rest of the code. Invoke posts work to the UI dispatcher.
 * BeginBackground runs work on a BackgroundWorker and posts its callback through Invoke. Errors
 * from both are routed to wLogger.I.Exception instead of propagating. It also reads the app title,
 * opens the email and browser tasks, and fetches assembly attributes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Reflection;
using System.Threading;
using Microsoft.Phone.Tasks;
using System.Windows.Threading;

namespace dorriVan
{
    public static class Helper
    {
        // Methods

        static Helper()
        {
        }

        public static string Title
        {
            get
            {
                // The title is loaded from the app manifest on the first read. Assigning null or
                // empty makes the next read load it again, and a manifest failure sets the fixed
                // text "title".
                if (string.IsNullOrEmpty(title))
                {
                    try
                    {
                        title = ManifestAppInfo.Info.Description;
                    }
                    catch (Exception)
                    {
                        title = "title";
                    }
                }
                return title;
            }
            set
            {
                if (title != value)
                    title = value;
            }
        }

        public static Dispatcher CurrentDispatcher
        {
            get
            {
                // Returns null when no deployment dispatcher is available, which makes BeginInvoke
                // drop the work silently.
                try
                {
                    return Deployment.Current.Dispatcher;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The action never runs inline; it is always posted to the dispatcher and runs later on
        /// the UI thread. With bgThread, the post is made from a new thread, which only delays the
        /// queuing. A non-empty txInfo first shows "txInfo..." in the tray. Any non-null txInfo,
        /// even "", hides the tray notification once the action succeeds. A null action returns at
        /// once.
        /// </summary>
        public static void Invoke(Action action, bool bgThread = true, string txInfo = null)
        {
            if (action == null)
                return;

            if (!(txInfo == null || txInfo == ""))
                wLogger.Notify(txInfo + "...");

            Action res = delegate()
            {
                try
                {
                    action();
                    if (txInfo != null)
                        wLogger.NotifyHide();
                }
                catch (Exception ex)
                {
                    // On failure the hide step is skipped, so a txInfo notice stays until Notify's
                    // own delayed hide.
                    wLogger.I.Exception = ex;
                }
            };
            if (bgThread)
                new Thread(delegate() { BeginInvoke(res); }).Start();
            else
            {
                BeginInvoke(res);
            }

        }

        private static void BeginInvoke(Delegate method)
        {
            try
            {
                if (CurrentDispatcher != null)
                    CurrentDispatcher.BeginInvoke(method, null);
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }

        /// <summary>
        /// Untyped form: runs the action with a null result, then calls asyncResult if one is
        /// given. A null action throws inside the worker and is only logged.
        /// </summary>
        public static void BeginBackground(Action action, Action asyncResult = null)
        {

            Helper.BeginBackground<Object>(
                () =>
                {
                    action();
                    return null;
                },
            (result) =>
            {
                if (asyncResult != null)
                    asyncResult();
            }
            );
        }

        /// <summary>
        /// The action runs on a BackgroundWorker thread, and its value is captured in the local
        /// result. The completion callback is posted to the dispatcher through Invoke, so
        /// asyncResult runs on the UI thread. If the action throws, the exception is logged and
        /// asyncResult still runs, with default(T).
        /// </summary>
        public static void BeginBackground<T>(wAction<T> action, wAsyncAction<T> asyncResult = null)
        {
            BackgroundWorker worker = new BackgroundWorker();
            T result = default(T);

            worker.DoWork += (sender, e) =>
            {
                try
                {
                    result = action();
                }
                catch (Exception ex)
                {
                    wLogger.I.Exception = ex;
                }
            };

            worker.RunWorkerCompleted += (sender, e) =>
            {
                Helper.Invoke(() =>
                {
                    if (asyncResult != null)
                        asyncResult(result);
                }, true);
            };

            worker.RunWorkerAsync();

        }

        /// <summary>
        /// Opens the system email composer with these fields filled in; the user still chooses
        /// whether to send.
        /// </summary>
        public static void Send(string address, string subject, string body)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();

            emailComposeTask.To = address;
            emailComposeTask.Subject = subject;
            emailComposeTask.Body = body;
            emailComposeTask.Show();
        }

        public static void OpenBrowser(string Url)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();

            // RelativeOrAbsolute accepts any string the Uri constructor can parse; a malformed one
            // throws here.
            webBrowserTask.Uri = new Uri(Url, UriKind.RelativeOrAbsolute);
            webBrowserTask.Show();
        }

        /// <summary>
        /// Returns the first T on the assembly, with inherited attributes included. Returns
        /// default(T) when the assembly is null or carries no such attribute.
        /// </summary>
        public static T GetAssemblyAttribute<T>(Assembly assembly) where T : Attribute
        {
            if (assembly == null)
                return default(T);

            object[] attribArray = assembly.GetCustomAttributes(typeof(T), true);
            if (attribArray == null)
                return default(T);

            if (attribArray.Length == 0)
                return default(T);

            return (T)attribArray[0];
        }

        // Fields
     
        private static string title;
    }
}
