// Stands in for the Windows Phone platform: the phone's frame and page, panorama and web browser.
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

    /// <summary>
    /// Empty in this stub; the phone's frame also raises OrientationChanged, Obscured and
    /// Unobscured.
    /// </summary>
    public class PhoneApplicationFrame : Frame { }

    /// <summary>
    /// This stub has no OrientationChanged event and no OnOrientationChanged callback, so a turn of
    /// the device reaches no page code, unlike the phone's page.
    /// </summary>
    public class PhoneApplicationPage : Page
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(PageOrientation), typeof(PhoneApplicationPage), new PropertyMetadata(PageOrientation.Portrait));
        public static readonly DependencyProperty SupportedOrientationsProperty = DependencyProperty.Register("SupportedOrientations", typeof(SupportedPageOrientation), typeof(PhoneApplicationPage), new PropertyMetadata(SupportedPageOrientation.Portrait));
        public static readonly DependencyProperty ApplicationBarProperty = DependencyProperty.Register("ApplicationBar", typeof(IApplicationBar), typeof(PhoneApplicationPage), null);

        public PageOrientation Orientation { get { return (PageOrientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
        public SupportedPageOrientation SupportedOrientations { get { return (SupportedPageOrientation)GetValue(SupportedOrientationsProperty); } set { SetValue(SupportedOrientationsProperty, value); } }
        public IApplicationBar ApplicationBar { get { return (IApplicationBar)GetValue(ApplicationBarProperty); } set { SetValue(ApplicationBarProperty, value); } }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal void CallBackKeyPress(CancelEventArgs e) { OnBackKeyPress(e); }
    }

    /// <summary>Its items, the one shown, and SelectionChanged when it changes.</summary>
    public class Panorama : ItemsControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(Panorama), null);
        public static readonly DependencyProperty DefaultItemProperty = DependencyProperty.Register("DefaultItem", typeof(object), typeof(Panorama), new PropertyMetadata(null, (d, e) => ((Panorama)d).Show(e.NewValue, true)));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Panorama), null);
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Panorama), new PropertyMetadata(-1));

        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public object DefaultItem { get { return GetValue(DefaultItemProperty); } set { SetValue(DefaultItemProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        protected override bool IsItemItsOwnContainerOverride(object item) { return item is PanoramaItem; }
        protected override DependencyObject GetContainerForItemOverride() { return new PanoramaItem(); }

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
    }

    /// <summary>Only its type: nothing of the project's shows a pivot.</summary>
    public class Pivot : ItemsControl { }

    public sealed class WebBrowser : Control
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(WebBrowser), null);
        public Uri Source { get { return (Uri)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }

        /// <summary>
        /// Navigate only records the address in Source: nothing loads and no Navigating, Navigated
        /// or LoadCompleted event follows, unlike the phone's browser, which loads the page and
        /// raises them.
        /// </summary>
        public void Navigate(Uri uri) { Source = uri; }
    }
}
