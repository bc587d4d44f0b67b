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
    public enum NavigationMode { New = 0, Back = 1, Forward = 2, Refresh = 3, Reset = 4 }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri) { Content = content; Uri = uri; }
        internal NavigationEventArgs(object content, Uri uri, NavigationMode mode) : this(content, uri) { NavigationMode = mode; IsNavigationInitiator = true; }
        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
        public bool IsNavigationInitiator { get; private set; }
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        internal NavigatingCancelEventArgs(Uri uri, NavigationMode mode) { Uri = uri; NavigationMode = mode; IsCancelable = true; IsNavigationInitiator = true; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
        public bool IsCancelable { get; private set; }
        public bool IsNavigationInitiator { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception ex) { Uri = uri; Exception = ex; }
        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
    public delegate void NavigationStoppedEventHandler(object sender, NavigationEventArgs e);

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

        public bool Navigate(Uri source) { return frame.Navigate(source); }
        public void GoBack() { frame.GoBack(); }
        public void GoForward() { frame.GoForward(); }
        public void StopLoading() { }
        public void Refresh() { }
        public bool CanGoBack { get { return frame.CanGoBack; } }
        public bool CanGoForward { get { return false; } }
        public Uri Source { get { return frame.Source; } set { frame.Navigate(value); } }
        public Uri CurrentSource { get { return frame.CurrentSource; } }
        public IEnumerable<JournalEntry> BackStack { get { return frame.BackStack; } }
        public JournalEntry RemoveBackEntry() { return frame.RemoveBackEntry(); }

        public event NavigatedEventHandler Navigated { add { frame.Navigated += value; } remove { frame.Navigated -= value; } }
        public event NavigatingCancelEventHandler Navigating { add { frame.Navigating += value; } remove { frame.Navigating -= value; } }
        public event NavigationFailedEventHandler NavigationFailed { add { frame.NavigationFailed += value; } remove { frame.NavigationFailed -= value; } }
        public event NavigationStoppedEventHandler NavigationStopped { add { frame.NavigationStopped += value; } remove { frame.NavigationStopped -= value; } }
        public event EventHandler<FragmentNavigationEventArgs> FragmentNavigation;
    }

    public sealed class FragmentNavigationEventArgs : EventArgs { public string Fragment { get; internal set; } }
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
        public NavigationCacheMode NavigationCacheMode { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e) { }
        protected virtual void OnFragmentNavigation(FragmentNavigationEventArgs e) { }

        internal void CallNavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void CallNavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
        internal void CallNavigatingFrom(NavigatingCancelEventArgs e) { OnNavigatingFrom(e); }
    }

    public enum NavigationCacheMode { Disabled, Required, Enabled }

    public class Frame : ContentControl
    {
        readonly List<JournalEntry> backStack = new List<JournalEntry>();
        readonly NavigationService service;
        int pending;

        public Frame() { service = new NavigationService(this); }

        public Uri Source { get; set; }
        public Uri CurrentSource { get; private set; }
        public bool CanGoBack { get { return backStack.Count > 0; } }
        public bool CanGoForward { get { return false; } }
        public IEnumerable<JournalEntry> BackStack { get { return backStack.AsEnumerable().Reverse().ToList(); } }

        public event NavigatedEventHandler Navigated;
        public event NavigatingCancelEventHandler Navigating;
        public event NavigationFailedEventHandler NavigationFailed;
        public event NavigationStoppedEventHandler NavigationStopped;

        internal override bool IsLiveRoot { get { return true; } }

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

        public void GoForward() { throw new InvalidOperationException("No entries in forward stack"); }
        public void StopLoading() { }

        public JournalEntry RemoveBackEntry()
        {
            if (backStack.Count == 0) return null;
            var e = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            return e;
        }

        internal bool Navigating_ { get { return pending > 0; } }

        void NavigateNow(Uri uri, NavigationMode mode)
        {
            var old = Content as Page;
            var navigating = new NavigatingCancelEventArgs(uri, mode);
            var nh = Navigating;
            if (nh != null) nh(this, navigating);
            if (!navigating.Cancel && old != null) old.CallNavigatingFrom(navigating);
            if (navigating.Cancel) return;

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
                    var fe = new NavigationFailedEventArgs(uri, ex);
                    var fh = NavigationFailed;
                    if (fh != null) fh(this, fe);
                    if (!fe.Handled) throw new InvalidOperationException("Navigation to " + uri + " failed: " + ex.Message, ex);
                    return;
                }
                page.navigationContext = new NavigationContext(ParseQuery(uri));
                if (old != null) backStack.Add(new JournalEntry(CurrentSource, old));
            }
            page.navigationService = service;
            page.uri = uri;
            Source = uri;
            CurrentSource = uri;
            Content = page;
            var args = new NavigationEventArgs(page, uri, mode);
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
            var pf = this as Microsoft.Phone.Controls.PhoneApplicationFrame;
            if (pf != null) pf.RaiseBackKeyPress(e);
            if (page != null) page.CallBackKeyPress(e);
            if (e.Cancel) return;
            if (CanGoBack) NavigateNow(backStack[backStack.Count - 1].Source, NavigationMode.Back);
            else
            {
                if (page != null) page.CallNavigatedFrom(new NavigationEventArgs(null, new Uri("app://external/", UriKind.Absolute), NavigationMode.Back));
                Microsoft.Phone.Shell.PhoneApplicationService.RaiseClosing();
                var app = Application.Current;
                if (app != null) app.RaiseExit();
                WindowsPhone.Host.Ui.RaiseAppClosed();
            }
        }
    }
}
