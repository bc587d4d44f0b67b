// Stands in for the Windows Phone platform: what the host (a test, PhoneHost) uses to drive the phone's
// UI thread and see its screen: run work there and wait for it, the frame and page shown, open popups,
// the tray's text, message boxes (and their answers), errors that UI work let through, the app's close.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone.Host
{
    /// <summary>A message box the app showed, and the answer it got.</summary>
    public sealed class MessageBoxInfo
    {
        public string Text { get; internal set; }
        public string Caption { get; internal set; }
        public MessageBoxButton Button { get; internal set; }
        public MessageBoxResult Result { get; internal set; }
        public override string ToString() { return (string.IsNullOrEmpty(Caption) ? "" : Caption + ": ") + Text; }
    }

    public static class Ui
    {
        static readonly object gate = new object();
        static readonly List<MessageBoxInfo> messages = new List<MessageBoxInfo>();
        static readonly List<Exception> errors = new List<Exception>();

        /// <summary>The phone's UI thread (started on first use).</summary>
        public static Dispatcher Dispatcher { get { return Deployment.Current.Dispatcher; } }

        /// <summary>True on the UI thread.</summary>
        public static bool OnUiThread { get { return Dispatcher.CheckAccess(); } }

        #region Running work
        /// <summary>Runs action on the UI thread and waits for it; its exception is rethrown here.</summary>
        public static void Invoke(Action action)
        {
            Invoke<object>(() => { action(); return null; });
        }

        /// <summary>Runs func on the UI thread and returns its result; its exception is rethrown here.</summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (func == null) throw new ArgumentNullException("func");
            if (Dispatcher.CheckAccess()) return func();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    try { result = func(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }));
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>Waits until the UI thread has no queued work (false on timeout). Not on the UI thread.</summary>
        public static bool WaitIdle(int timeoutMs = 10000)
        {
            if (Dispatcher.CheckAccess()) return true;
            return Dispatcher.WaitIdle(timeoutMs);
        }

        /// <summary>Waits until the UI thread has run nothing for quietMs (work that background threads
        /// post back later included); false on timeout.</summary>
        public static bool Settle(int quietMs = 200, int timeoutMs = 20000)
        {
            if (Dispatcher.CheckAccess()) return true;
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < end)
            {
                if (!Dispatcher.WaitIdle((int)Math.Max(1, (end - DateTime.UtcNow).TotalMilliseconds))) return false;
                long n = Dispatcher.Executed;
                Thread.Sleep(quietMs);
                if (Dispatcher.Executed == n && Dispatcher.WaitIdle(0)) return true;
            }
            return false;
        }
        #endregion

        #region The app
        /// <summary>Creates the app (its constructor runs on the UI thread) and, given a start page,
        /// navigates the root frame there. Returns once the page is shown.</summary>
        public static T Start<T>(Func<T> create, Uri startPage = null) where T : Application
        {
            IsAppClosed = false;
            var app = Invoke(create);
            Invoke(() =>
            {
                var frame = Frame;
                if (startPage != null && frame != null) frame.Navigate(startPage);
            });
            WaitIdle();
            return app;
        }

        /// <summary>The root frame (Application.Current.RootVisual).</summary>
        public static PhoneApplicationFrame Frame
        {
            get { var a = Application.Current; return a == null ? null : a.RootVisual as PhoneApplicationFrame; }
        }

        /// <summary>The page the frame shows.</summary>
        public static PhoneApplicationPage Page
        {
            get { var f = Frame; return f == null ? null : f.Content as PhoneApplicationPage; }
        }

        /// <summary>The Back key is pressed and the first page let the app close (Back at the start page).</summary>
        public static bool IsAppClosed { get; private set; }

        internal static void RaiseAppClosed()
        {
            IsAppClosed = true;
            Device.Tell("The app closed.");
        }
        #endregion

        #region What the screen shows
        /// <summary>The popups open now (menus, prompts), oldest first.</summary>
        public static IList<Popup> OpenPopups { get { return VisualTreeHelper.GetOpenPopups().ToList(); } }

        /// <summary>The tray's progress indicator of the page shown (null when none).</summary>
        public static ProgressIndicator TrayIndicator { get { return Invoke(() => SystemTray.ProgressIndicator); } }

        /// <summary>The tray's text as the user sees it: the indicator's text while it is visible, else null.</summary>
        public static string TrayText
        {
            get
            {
                return Invoke(() =>
                {
                    var p = SystemTray.ProgressIndicator;
                    return p != null && p.IsVisible && !string.IsNullOrEmpty(p.Text) ? p.Text : null;
                });
            }
        }

        /// <summary>root and every element below it (VisualTreeHelper's tree: children, content, applied
        /// templates, list item containers), depth first.</summary>
        public static IEnumerable<DependencyObject> Descendants(DependencyObject root)
        {
            if (root == null) yield break;
            yield return root;
            int n = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < n; i++)
                foreach (var d in Descendants(VisualTreeHelper.GetChild(root, i))) yield return d;
        }

        /// <summary>The element named name on the page shown or in an open popup (FindName, then any
        /// element of that Name); null when there is none.</summary>
        public static T Find<T>(string name) where T : class
        {
            return Invoke(() =>
            {
                var roots = new List<DependencyObject>();
                var page = Page;
                if (page != null) roots.Add(page);
                roots.AddRange(OpenPopups.Select(p => p.Child).Where(c => c != null).Reverse());
                foreach (var r in roots)
                {
                    var fe = r as FrameworkElement;
                    var o = fe == null ? null : fe.FindName(name) as T;
                    if (o != null) return o;
                    o = Descendants(r).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name && e is T) as T;
                    if (o != null) return o;
                }
                return null;
            });
        }
        #endregion

        #region Message boxes
        /// <summary>Answers message boxes (null: every box is answered OK). Called on the UI thread.</summary>
        public static Func<MessageBoxInfo, MessageBoxResult> MessageBoxAnswerer { get; set; }


        /// <summary>The message boxes shown so far.</summary>
        public static IList<MessageBoxInfo> MessageBoxes { get { lock (gate) return messages.ToList(); } }

        public static void ClearMessageBoxes() { lock (gate) messages.Clear(); }

        internal static MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton button)
        {
            var info = new MessageBoxInfo { Text = text, Caption = caption, Button = button, Result = MessageBoxResult.OK };
            var answer = MessageBoxAnswerer;
            if (answer != null)
            {
                info.Result = answer(info);
                if (button == MessageBoxButton.OK && info.Result != MessageBoxResult.None) info.Result = MessageBoxResult.OK;
            }
            lock (gate) messages.Add(info);
            if (answer == null) Console.WriteLine("[message] " + info);
            return info.Result;
        }
        #endregion

        #region Errors
        /// <summary>Exceptions that UI work let through.</summary>
        public static IList<Exception> Errors { get { lock (gate) return errors.ToList(); } }

        public static void ClearErrors() { lock (gate) errors.Clear(); }


        internal static void OnUnhandled(Exception ex)
        {
            lock (gate) errors.Add(ex);
            Console.Error.WriteLine("[phone] unhandled on the UI thread: " + ex);
        }
        #endregion

        #region Media

        /// <summary>The length of a media source the MediaElement opens: a WAV stream's or file's length
        /// (files below the device root), else zero.</summary>
        internal static TimeSpan MediaLengthOf(Uri uri, Stream stream)
        {
            try
            {
                if (stream != null) return WavLength(stream) ?? TimeSpan.Zero;
                if (uri != null && !uri.IsAbsoluteUri)
                {
                    var path = Device.MapPath(uri.OriginalString);
                    if (File.Exists(path)) using (var s = File.OpenRead(path)) return WavLength(s) ?? TimeSpan.Zero;
                }
            }
            catch (IOException) { }
            return TimeSpan.Zero;
        }

        static TimeSpan? WavLength(Stream s)
        {
            long pos = s.CanSeek ? s.Position : 0;
            try
            {
                var r = new BinaryReader(s);
                if (new string(r.ReadChars(4)) != "RIFF") return null;
                r.ReadInt32();
                if (new string(r.ReadChars(4)) != "WAVE") return null;
                int byteRate = 0;
                while (s.Position < s.Length)
                {
                    var id = new string(r.ReadChars(4));
                    int size = r.ReadInt32();
                    if (id == "fmt ") { r.ReadInt16(); r.ReadInt16(); r.ReadInt32(); byteRate = r.ReadInt32(); s.Seek(size - 12, SeekOrigin.Current); }
                    else if (id == "data") return byteRate > 0 ? TimeSpan.FromSeconds((double)size / byteRate) : (TimeSpan?)null;
                    else s.Seek(size, SeekOrigin.Current);
                }
                return null;
            }
            catch (EndOfStreamException) { return null; }
            finally { if (s.CanSeek) s.Position = pos; }
        }
        #endregion
    }
}
