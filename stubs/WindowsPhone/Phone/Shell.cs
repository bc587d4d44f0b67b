// Stands in for the Windows Phone platform: the shell's UI on a page (application bar, system tray and
// its progress indicator).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone.Shell
{
    public enum ApplicationBarMode { Default = 0, Minimized = 1 }

    public interface IApplicationBarMenuItem
    {
        bool IsEnabled { get; set; }
        string Text { get; set; }
        event EventHandler Click;
    }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        double Opacity { get; set; }
        bool IsMenuEnabled { get; set; }
        Color BackgroundColor { get; set; }
        Color ForegroundColor { get; set; }
        ApplicationBarMode Mode { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { IsEnabled = true; }
        public bool IsEnabled { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;
        /// <summary>The user touched the item.</summary>
        internal void RaiseClick() { var h = Click; if (h != null) h(this, EventArgs.Empty); }
        public override string ToString() { return Text; }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    /// <summary>A list that holds at most max items, as the phone's bar does (4 buttons).</summary>
    sealed class BarList : List<object>, IList
    {
        readonly int max;
        public BarList(int max) { this.max = max; }
        int IList.Add(object value) { Check(value); Add(value); return Count - 1; }
        void IList.Insert(int index, object value) { Check(value); Insert(index, value); }
        void Check(object value)
        {
            if (!(value is IApplicationBarMenuItem)) throw new ArgumentException("Not an application bar item.");
            if (Count >= max) throw new InvalidOperationException("Too many items in the application bar.");
        }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar : IApplicationBar
    {
        readonly BarList buttons = new BarList(4);
        readonly BarList menuItems = new BarList(50);

        public ApplicationBar() { IsVisible = true; IsMenuEnabled = true; Opacity = 1; }

        public bool IsVisible { get; set; }
        public double Opacity { get; set; }
        public bool IsMenuEnabled { get; set; }
        public Color BackgroundColor { get; set; }
        public Color ForegroundColor { get; set; }
        public ApplicationBarMode Mode { get; set; }
        public IList Buttons { get { return buttons; } }
        public IList MenuItems { get { return menuItems; } }
    }

    public class ProgressIndicator : DependencyObject
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ProgressIndicator), null);
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(ProgressIndicator), null);
        public static readonly DependencyProperty IsIndeterminateProperty = DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(ProgressIndicator), null);
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(ProgressIndicator), null);

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
        public bool IsIndeterminate { get { return (bool)GetValue(IsIndeterminateProperty); } set { SetValue(IsIndeterminateProperty, value); } }
        public double Value { get { return (double)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
    }

    /// <summary>The phone's status bar. Its values are set per page (attached) or, through the static
    /// properties, on the page the frame shows.</summary>
    public static class SystemTray
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(SystemTray), new PropertyMetadata(true));
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.RegisterAttached("Opacity", typeof(double), typeof(SystemTray), new PropertyMetadata(1.0));
        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.RegisterAttached("BackgroundColor", typeof(Color), typeof(SystemTray), null);
        public static readonly DependencyProperty ForegroundColorProperty = DependencyProperty.RegisterAttached("ForegroundColor", typeof(Color), typeof(SystemTray), null);
        public static readonly DependencyProperty ProgressIndicatorProperty = DependencyProperty.RegisterAttached("ProgressIndicator", typeof(ProgressIndicator), typeof(SystemTray), null);

        static readonly DependencyObject noPage = new ProgressIndicator();

        /// <summary>The page on the root frame (or a stand-in holder when there is none).</summary>
        internal static DependencyObject Current
        {
            get
            {
                var app = Application.Current;
                var frame = app == null ? null : app.RootVisual as PhoneApplicationFrame;
                var page = frame == null ? null : frame.Content as DependencyObject;
                return page ?? noPage;
            }
        }

        public static double Opacity { get { return (double)Current.GetValue(OpacityProperty); } set { Current.SetValue(OpacityProperty, value); } }
        /// <summary>
        /// BackgroundColor, ForegroundColor and ProgressIndicator are read-only here and there is
        /// no static IsVisible, whereas the phone's SystemTray lets code set each of them; only
        /// Opacity can be set through a static property.
        /// </summary>
        public static Color BackgroundColor { get { return (Color)Current.GetValue(BackgroundColorProperty); } }
        public static Color ForegroundColor { get { return (Color)Current.GetValue(ForegroundColorProperty); } }
        public static ProgressIndicator ProgressIndicator { get { return (ProgressIndicator)Current.GetValue(ProgressIndicatorProperty); } }

        public static void SetProgressIndicator(DependencyObject element, ProgressIndicator progressIndicator) { element.SetValue(ProgressIndicatorProperty, progressIndicator); }
    }
}

namespace System.Windows.Controls.Primitives
{
    using System.Windows.Controls;

    /// <summary>Shows its child over the page while open; the host sees open popups through VisualTreeHelper.GetOpenPopups().</summary>
    [ContentProperty("Child")]
    public sealed class Popup : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Popup), new PropertyMetadata(null, (d, e) => ((Popup)d).ChildChanged(e.OldValue as UIElement, e.NewValue as UIElement)));
        /// <summary>
        /// Opening or closing raises no Opened or Closed event, and the stub has no
        /// HorizontalOffset or VerticalOffset, unlike Silverlight's Popup.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup), new PropertyMetadata(false, (d, e) => ((Popup)d).OpenChanged((bool)e.NewValue)));

        static readonly List<Popup> open = new List<Popup>();

        internal static IEnumerable<Popup> OpenPopups { get { lock (open) return open.ToList(); } }

        public UIElement Child { get { return (UIElement)GetValue(ChildProperty); } set { SetValue(ChildProperty, value); } }
        public bool IsOpen { get { return (bool)GetValue(IsOpenProperty); } set { SetValue(IsOpenProperty, value); } }

        /// <summary>An open popup shows its child.</summary>
        internal override IEnumerable<UIElement> VisualChildren
        {
            get { var c = Child; return c != null && IsOpen ? new[] { c } : Enumerable.Empty<UIElement>(); }
        }

        void ChildChanged(UIElement old, UIElement child)
        {
            if (old != null) SetVisualParent(old, null);
            if (child != null)
            {
                SetVisualParent(child, this);
                if (IsOpen && !child.isLoaded) child.GoLive();
            }
        }

        void OpenChanged(bool isOpen)
        {
            lock (open) { open.Remove(this); if (isOpen) open.Add(this); }
            var c = Child;
            if (isOpen) { if (c != null && !c.isLoaded) c.GoLive(); }
            else if (c != null && c.isLoaded) c.GoDead();
        }
    }
}
