// Stands in for the Windows Phone platform: page navigation. The frame builds the page of a XAML
// resource, fills its query string, keeps a back stack of page instances and raises the navigation
// events and page callbacks in the phone's order.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace System.Windows.Navigation
{
    /// <summary>
    /// Only New and Back exist here; Silverlight's NavigationMode also has Forward and Refresh.
    /// </summary>
    public enum NavigationMode { New = 0, Back = 1 }

    /// <summary>
    /// Carries only the mode; Silverlight's NavigationEventArgs also gives the target Uri and the
    /// Content navigated to.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(NavigationMode mode) { NavigationMode = mode; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public sealed class JournalEntry : DependencyObject
    {
        internal JournalEntry(Uri source, Page page) { Source = source; Page = page; }
        public Uri Source { get; set; }
        internal Page Page;
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> query) { QueryString = query; }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    /// <summary>A page's way to its frame.</summary>
    public sealed class NavigationService
    {
        readonly Frame frame;
        internal NavigationService(Frame frame) { this.frame = frame; }

        /// <summary>
        /// This NavigationService forwards only Navigate, GoBack and CanGoBack; the phone's also
        /// offers BackStack and RemoveBackEntry, which here sits on Frame alone.
        /// </summary>
        public bool Navigate(Uri source) { return frame.Navigate(source); }
        public void GoBack() { frame.GoBack(); }
        public bool CanGoBack { get { return frame.CanGoBack; } }
    }
}

namespace System.Windows.Controls
{
    public class Page : UserControl
    {
        internal NavigationService navigationService;
        internal NavigationContext navigationContext = new NavigationContext(new Dictionary<string, string>());
        internal Uri uri;

        public NavigationService NavigationService { get { return navigationService; } }
        public NavigationContext NavigationContext { get { return navigationContext; } }
        public string Title { get; set; }

        /// <summary>
        /// No OnNavigatingFrom callback or Navigating event exists in this stub, so a page cannot
        /// cancel or see a navigation before it happens, as it can on the phone.
        /// </summary>
        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        internal void CallNavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void CallNavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
    }

    public class Frame : ContentControl
    {
        readonly List<JournalEntry> backStack = new List<JournalEntry>();
        readonly NavigationService service;
        int pending;

        public Frame() { service = new NavigationService(this); }

        Uri currentSource;
        public bool CanGoBack { get { return backStack.Count > 0; } }

        public event NavigatedEventHandler Navigated;

        /// <summary>Navigates (queued on the UI thread, as the phone navigates after the caller returns).</summary>
        public bool Navigate(Uri source)
        {
            if (source == null) throw new ArgumentNullException("source");
            pending++;
            Dispatcher.BeginInvoke(new Action(() => { pending--; NavigateNow(source, NavigationMode.New); }));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack) throw new InvalidOperationException("No entries in back stack");
            pending++;
            Dispatcher.BeginInvoke(new Action(() => { pending--; if (CanGoBack) NavigateNow(backStack[backStack.Count - 1].Source, NavigationMode.Back); }));
        }

        public JournalEntry RemoveBackEntry()
        {
            if (backStack.Count == 0) return null;
            var e = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            return e;
        }

        void NavigateNow(Uri uri, NavigationMode mode)
        {
            var old = Content as Page;

            Page page;
            if (mode == NavigationMode.Back)
            {
                var entry = backStack[backStack.Count - 1];
                backStack.RemoveAt(backStack.Count - 1);
                page = entry.Page;
            }
            else
            {
                try { page = CreatePage(uri); }
                catch (Exception ex)
                {
                    if (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                    throw new InvalidOperationException("Navigation to " + uri + " failed: " + ex.Message, ex);
                }
                page.navigationContext = new NavigationContext(ParseQuery(uri));
                if (old != null) backStack.Add(new JournalEntry(currentSource, old));
            }
            page.navigationService = service;
            page.uri = uri;
            currentSource = uri;
            Content = page;
            var args = new NavigationEventArgs(mode);
            if (old != null) old.CallNavigatedFrom(args);
            var h = Navigated;
            if (h != null) h(this, args);
            page.CallNavigatedTo(args);
        }

        static Page CreatePage(Uri uri)
        {
            var app = Application.Current;
            var fallback = app != null && app.GetType() != typeof(Application) ? app.GetType().Assembly : Assembly.GetEntryAssembly();
            Assembly asm;
            string path;
            if (!Xaml.Resources.Split(uri, fallback, out asm, out path) || asm == null)
                throw new InvalidOperationException("No XAML resource for " + uri);
            var text = Xaml.Resources.ReadText(asm, path);
            if (text == null) throw new InvalidOperationException("No XAML resource for " + uri + " (" + path + " in " + asm.GetName().Name + ")");
            var root = XDocument.Parse(text).Root;
            var cls = (string)root.Attribute(XName.Get("Class", Xaml.XamlLoader.XNs));
            if (cls == null) return (Page)Xaml.XamlLoader.Load(text, null, asm);
            var type = asm.GetType(cls) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(cls)).FirstOrDefault(t => t != null);
            if (type == null) throw new InvalidOperationException("The page class " + cls + " of " + uri + " was not found.");
            return (Page)Activator.CreateInstance(type);
        }

        static IDictionary<string, string> ParseQuery(Uri uri)
        {
            var d = new Dictionary<string, string>();
            var s = uri.OriginalString;
            int q = s.IndexOf('?');
            if (q < 0) return d;
            foreach (var part in s.Substring(q + 1).Split('&'))
            {
                if (part.Length == 0) continue;
                int eq = part.IndexOf('=');
                string k = eq < 0 ? part : part.Substring(0, eq);
                string v = eq < 0 ? "" : part.Substring(eq + 1);
                d[Uri.UnescapeDataString(k)] = Uri.UnescapeDataString(v);
            }
            return d;
        }

        /// <summary>The hardware Back key: the page may cancel; otherwise back, or the app closes at the first page.</summary>
        internal void BackKey()
        {
            var e = new CancelEventArgs();
            var page = Content as Microsoft.Phone.Controls.PhoneApplicationPage;
            if (page != null) page.CallBackKeyPress(e);
            if (e.Cancel) return;
            if (CanGoBack) NavigateNow(backStack[backStack.Count - 1].Source, NavigationMode.Back);
            else
            {
                if (page != null) page.CallNavigatedFrom(new NavigationEventArgs(NavigationMode.Back));
                WindowsPhone.Host.Ui.RaiseAppClosed();
            }
        }
    }
}
