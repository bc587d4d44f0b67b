using System;
using System.Windows;
using System.Windows.Resources;
using System.Xml.Linq;
using System.Windows.Media;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;
using System.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;


namespace dorriVan
{
    public class wLogger: NotifyPropertyChanged
    {
        // Fields
        private static System.Windows.Media.Color trayBackgroundColor;
        private static System.Windows.Media.Color trayForegroundColor;
        private System.Exception exception;
        private bool progressBarVisible;
        private string resultText;

        /// <summary>
        /// Time in milliseconds that a Notify message stays before it is hidden.
        /// </summary>
        public static int DelayNotify;
        private static Microsoft.Phone.Shell.ProgressIndicator progressIndicator;


        // Methods
        static wLogger()
        {
            try
            {
                I = new wLogger();
                I.Exception = null;
                I.ResultText = "";

                ShowMessage = true;
                DelayNotify = 5000;

                Initialize();
            }
            catch (Exception ex)
            {
                // Errors here, including those from Initialize, are only shown in a message box.
                MessageBox.Show(ex.Message);
            }
        }

        public static wLogger I
        {
            get;
            private set;
        }

        public static bool ShowMessage
        {
            get;
            set;
        }

        public static bool ToLogFile
        {
            get;
            set;
        }

        public wLogger()
        {
            try
            {
                this.Settings = wLogSettings.Create("wLogSettings.xml");
            }
            catch (Exception ex)
            {
                this.Exception = ex;
            }
        }

        ~wLogger()
        {
        }

        // Properties

        public wLogSettings Settings
        {
            get;
            private set;
        }

        public System.Exception Exception
        {
            get
            {
                return this.exception;
            }
            set
            {
                try
                {
                    // This is a reference comparison. Assigning the same exception object again
                    // reports nothing, while assigning null first allows it to be reported again.
                    if (this.exception != value)
                    {
                        this.exception = value;
                        if (this.exception != null)
                        {
                            // Reporting is posted to the dispatcher, so it happens after the
                            // setter returns, and the delegate reads the field at that later time.
                            // With ToLogFile set, the message is also appended through Storage.I.
                            Helper.Invoke(delegate()
                            {
                                if (ShowMessage && (exception.Message != ""))
                                    Notify(exception.Message);

                                if (ToLogFile)
                                    Storage.I.AddToLogFile(exception.Message);
                            });
                        }
                    }
                }

                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// On change, the tray update is posted to the dispatcher, while PropertyChanged is raised
        /// at once on the calling thread.
        /// </summary>
        private bool ProgressBarVisible
        {
            get
            {
                return this.progressBarVisible;
            }
            set
            {
                try
                {
                    if (this.progressBarVisible != value)
                    {
                        this.progressBarVisible = value;

                        {
                            Helper.Invoke(delegate()
                            {
                                try
                                {
                                    if (SystemTray.ProgressIndicator != null)
                                    {
                                        SystemTray.ProgressIndicator.IsIndeterminate = true;
                                        SystemTray.ProgressIndicator.IsVisible = progressBarVisible;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Errors in the tray update are fed back into Exception, which
                                    // reports them through Notify.
                                    Exception = ex;
                                }
                            });
                        }
                        base.OnPropertyChanged("ProgressBarVisible");
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public string ResultText
        {
            get
            {
                return this.resultText;
            }
            set
            {
                // The comparison uses the current value, but the field and PropertyChanged are
                // updated later on the dispatcher. A read right after the set still returns the
                // previous text.
                if (this.resultText != value)
                {
                    Helper.Invoke(delegate()
                    {
                        this.resultText = value;
                            base.OnPropertyChanged("ResultText");
                    });
                }
            }
        }

        /// <summary>
        /// Shows an indeterminate animation with the text and never hides it on its own; it ends
        /// with NotifyHide or a later Notify.
        /// </summary>
        public static void NotifyProgress(string info)
        {
            Notify(info, true, false);
        }

        /// <summary>
        /// Both steps are asynchronous: the tray update is posted to the dispatcher, and the wait
        /// runs on a BackgroundWorker whose callback hides the indicator. A delay of 0 selects
        /// DelayNotify. For example, Notify("Saved") shows "Saved" for 5000 ms and then hides it.
        /// With hideAfterDelay false, the worker does not wait and the text stays.
        /// </summary>
        public static void Notify(string info, bool showIndicator = false, bool hideAfterDelay = true, int delay = 0)
        {
            Helper.Invoke(() =>
               {
                   try
                   {
                       if (SystemTray.ProgressIndicator != null)
                       {
                           SystemTray.ProgressIndicator.IsVisible = true;
                           SystemTray.ProgressIndicator.Text = info;
                           SystemTray.ProgressIndicator.IsIndeterminate = showIndicator;
                           // With IsIndeterminate false, Value 0 shows an empty, still bar.
                           SystemTray.ProgressIndicator.Value = 0;
                       }
                   }
                   catch (Exception ex)
                   {
                       I.Exception = ex;
                   }
               });

            Helper.BeginBackground(() =>
                                            {
                                                if (hideAfterDelay)
                                                {
                                                    if (delay == 0)
                                                        System.Threading.Thread.Sleep(DelayNotify);
                                                    else
                                                        System.Threading.Thread.Sleep(delay);
                                                }
                                            }, 
                                            () =>
                                            {
                                                // A later notification is hidden by its own delay.
                                                if (hideAfterDelay && SystemTray.ProgressIndicator != null && SystemTray.ProgressIndicator.Text == info)
                                                    NotifyHide();
                                            });

        }

        public static void NotifyHide()
        {
            Helper.Invoke(() =>
            {
                try
                {
                    if (SystemTray.ProgressIndicator != null)
                    {
                        SystemTray.ProgressIndicator.IsVisible = false;
                        // Clearing the text means a Notify callback that is still pending no
                        // longer matches its text and skips its hide.
                        SystemTray.ProgressIndicator.Text = "";
                    }
                }
                catch (Exception ex)
                {
                    I.Exception = ex;
                }
            });
        }

        /// <summary>
        /// The box is shown later on the dispatcher, so this method returns before the user closes
        /// it.
        /// </summary>
        public static void Show(string info)
        {
            Helper.Invoke(() =>
            {
                MessageBox.Show(info);
            }
            );
        }

        /// <summary>
        /// Offers OK and Cancel with an empty caption. asyncResult receives the button pressed, on
        /// the UI thread.
        /// </summary>
        public static void Show(string info, wAsyncAction<MessageBoxResult> asyncResult)
        {
            Helper.Invoke(() =>
            {
                MessageBoxResult mbResult = MessageBox.Show(info, "", MessageBoxButton.OKCancel);
                if (asyncResult != null)
                    asyncResult(mbResult);
            }
            );
        }

        /// <summary>
        /// The static constructor runs Initialize before this method can execute, so the shared
        /// indicator exists unless Initialize failed. The method attaches that indicator to the
        /// page, records the tray's current colors and sets the tray opacity to 0.7.
        /// </summary>
        public static void SetProgressIndicator(wPage wPage)
        {
            SystemTray.SetProgressIndicator(wPage, progressIndicator);
            trayBackgroundColor = SystemTray.BackgroundColor;
            trayForegroundColor = SystemTray.ForegroundColor;
            SystemTray.Opacity = 0.7;
        }

        public static void Initialize()
        {
            // Calling this again replaces the indicator only for pages attached afterwards.
            progressIndicator = new ProgressIndicator();
            progressIndicator.IsIndeterminate = true;


            if (wLogger.I.Settings.UseSystemColors)
            {

                // Set app colors
                var accentBrush = (SolidColorBrush)Application.Current.Resources["PhoneAccentBrush"];
                // ResourceDictionary.Add throws on an existing key, so each key is removed before
                // it is added again with the phone's accent color.
                if (Application.Current.Resources.Contains("TitleColor"))
                    Application.Current.Resources.Remove("TitleColor");
                Application.Current.Resources.Add("TitleColor", accentBrush.Color);
                if (Application.Current.Resources.Contains("TitleColorBrush"))
                    Application.Current.Resources.Remove("TitleColorBrush");
                Application.Current.Resources.Add("TitleColorBrush", accentBrush);
            }
        }
    }
}
