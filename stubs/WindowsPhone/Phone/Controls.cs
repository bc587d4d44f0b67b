// Stands in for the Windows Phone platform: the phone's frame and page, panorama, pivot and web browser.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation { None = 0, Portrait = 1, Landscape = 2, PortraitUp = 5, PortraitDown = 9, LandscapeLeft = 18, LandscapeRight = 34 }
    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }

    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation) { Orientation = orientation; }
        public PageOrientation Orientation { get; private set; }
    }

    public class PhoneApplicationFrame : Frame
    {
        public PageOrientation Orientation { get; internal set; }
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;
        public event EventHandler<CancelEventArgs> BackKeyPress;
        public event EventHandler<ObscuredEventArgs> Obscured;
        public event EventHandler Unobscured;

        public PhoneApplicationFrame() { Orientation = PageOrientation.PortraitUp; }

        internal void RaiseBackKeyPress(CancelEventArgs e) { var h = BackKeyPress; if (h != null) h(this, e); }
    }

    public sealed class ObscuredEventArgs : EventArgs { public bool IsLocked { get; internal set; } }

    public class PhoneApplicationPage : Page
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(PageOrientation), typeof(PhoneApplicationPage), new PropertyMetadata(PageOrientation.Portrait));
        public static readonly DependencyProperty SupportedOrientationsProperty = DependencyProperty.Register("SupportedOrientations", typeof(SupportedPageOrientation), typeof(PhoneApplicationPage), new PropertyMetadata(SupportedPageOrientation.Portrait));
        public static readonly DependencyProperty ApplicationBarProperty = DependencyProperty.Register("ApplicationBar", typeof(IApplicationBar), typeof(PhoneApplicationPage), null);

        readonly Dictionary<string, object> state = new Dictionary<string, object>();

        public PageOrientation Orientation { get { return (PageOrientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
        public SupportedPageOrientation SupportedOrientations { get { return (SupportedPageOrientation)GetValue(SupportedOrientationsProperty); } set { SetValue(SupportedOrientationsProperty, value); } }
        public IApplicationBar ApplicationBar { get { return (IApplicationBar)GetValue(ApplicationBarProperty); } set { SetValue(ApplicationBarProperty, value); } }
        public IDictionary<string, object> State { get { return state; } }

        public event EventHandler<CancelEventArgs> BackKeyPress;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
        protected virtual void OnOrientationChanged(OrientationChangedEventArgs e) { var h = OrientationChanged; if (h != null) h(this, e); }
        protected virtual void OnRemovedFromJournal(JournalEntryRemovedEventArgs e) { }

        internal void CallBackKeyPress(CancelEventArgs e)
        {
            var h = BackKeyPress;
            if (h != null) h(this, e);
            OnBackKeyPress(e);
        }
    }

    public sealed class JournalEntryRemovedEventArgs : EventArgs { public JournalEntry Entry { get; internal set; } }

    public sealed class NavigatingEventArgs : CancelEventArgs
    {
        internal NavigatingEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; private set; }
    }

    public sealed class NotifyEventArgs : EventArgs
    {
        internal NotifyEventArgs(string value) { Value = value; }
        public string Value { get; private set; }
    }

    /// <summary>Panorama and pivot: their items, the one shown, and SelectionChanged when it changes.</summary>
    public abstract class TemplatedItemsControl<T> : ItemsControl where T : FrameworkElement, new()
    {
        protected override bool IsItemItsOwnContainerOverride(object item) { return item is T; }
        protected override DependencyObject GetContainerForItemOverride() { return new T(); }
    }

    public class Panorama : TemplatedItemsControl<PanoramaItem>
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(Panorama), null);
        public static readonly DependencyProperty DefaultItemProperty = DependencyProperty.Register("DefaultItem", typeof(object), typeof(Panorama), new PropertyMetadata(null, (d, e) => ((Panorama)d).Show(e.NewValue, true)));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Panorama), null);
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Panorama), new PropertyMetadata(-1));

        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public DataTemplate TitleTemplate { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public object DefaultItem { get { return GetValue(DefaultItemProperty); } set { SetValue(DefaultItemProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        internal override void ContainersChanged()
        {
            if (SelectedIndex < 0 && Items.Count > 0) Show(Items[0], false);
            else if (SelectedItem != null && !Items.Contains(SelectedItem)) Show(Items.Count > 0 ? Items[0] : null, false);
        }

        /// <summary>Shows item (the host swiping to it, or DefaultItem); raises SelectionChanged when it changes.</summary>
        internal void Show(object item, bool raise)
        {
            var old = SelectedItem;
            if (Equals(old, item)) return;
            SetValueCore(SelectedItemProperty, item, false);
            SetValueCore(SelectedIndexProperty, item == null ? -1 : Items.IndexOf(item), false);
            if (!raise) return;
            var h = SelectionChanged;
            if (h != null) h(this, new SelectionChangedEventArgs(old == null ? new List<object>() : new List<object> { old }, item == null ? new List<object>() : new List<object> { item }) { });
        }
    }

    public class PanoramaItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(PanoramaItem), null);
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public DataTemplate HeaderTemplate { get; set; }
        public System.Windows.Controls.Orientation Orientation { get; set; }
    }

    public class Pivot : TemplatedItemsControl<PivotItem>
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(Pivot), null);
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Pivot), new PropertyMetadata(-1, (d, e) => { var p = (Pivot)d; int i = (int)e.NewValue; if (!p.syncing) p.Show(i >= 0 && i < p.Items.Count ? p.Items[i] : null); }));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Pivot), new PropertyMetadata(null, (d, e) => { var p = (Pivot)d; if (!p.syncing) p.Show(e.NewValue); }));

        bool syncing;
        object shown;

        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public DataTemplate TitleTemplate { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        internal override void ContainersChanged() { if (shown == null && Items.Count > 0) Show(Items[0], false); }

        internal void Show(object item) { Show(item, true); }

        void Show(object item, bool raise)
        {
            var old = shown;
            if (Equals(old, item)) return;
            shown = item;
            syncing = true;
            try
            {
                SetValueCore(SelectedItemProperty, item, false);
                SetValueCore(SelectedIndexProperty, item == null ? -1 : Items.IndexOf(item), false);
            }
            finally { syncing = false; }
            if (!raise) return;
            var h = SelectionChanged;
            if (h != null) h(this, new SelectionChangedEventArgs(old == null ? new List<object>() : new List<object> { old }, item == null ? new List<object>() : new List<object> { item }));
        }
    }

    public class PivotItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(PivotItem), null);
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
    }

    public sealed class WebBrowser : Control
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(WebBrowser), new PropertyMetadata(null, (d, e) => ((WebBrowser)d).Navigate((Uri)e.NewValue)));
        public Uri Source { get { return (Uri)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public bool IsScriptEnabled { get; set; }
        public bool IsGeolocationEnabled { get; set; }
        /// <summary>The HTML last given to NavigateToString (the host may show it).</summary>
        public string Html { get; private set; }
        public event EventHandler<System.Windows.Navigation.NavigationEventArgs> Navigated;
        public event EventHandler<NavigatingEventArgs> Navigating;
        public event EventHandler<System.Windows.Navigation.NavigationEventArgs> LoadCompleted;
        public event EventHandler<System.Windows.Navigation.NavigationFailedEventArgs> NavigationFailed;
        public event EventHandler<NotifyEventArgs> ScriptNotify;

        bool navigating;

        public void Navigate(Uri uri)
        {
            if (uri == null || navigating) return;
            navigating = true;
            try { Source = uri; }
            finally { navigating = false; }
            Html = null;
            Done(uri);
        }

        public void NavigateToString(string html)
        {
            Html = html;
            Done(null);
        }

        void Done(Uri uri)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var e = new System.Windows.Navigation.NavigationEventArgs(null, uri);
                var n = Navigated; if (n != null) n(this, e);
                var l = LoadCompleted; if (l != null) l(this, e);
            }));
        }

        public object InvokeScript(string scriptName, params string[] args) { return null; }
        public string SaveToString() { return Html ?? ""; }
    }
}
