// Stands in for the Windows Phone platform: the element tree. Elements keep their parent and children,
// inherit DataContext, find names in the XAML namescope that made them, raise Loaded and Unloaded as
// they join and leave a live tree, and raise the input events the host gives them (bubbling to their parents).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    /// <summary>Names registered by one XAML load (a page, a user control, a template).</summary>
    internal sealed class NameScope
    {
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        public void Register(string name, object o) { names[name] = o; }
        public object Find(string name) { object o; return names.TryGetValue(name, out o) ? o : null; }
    }

    public abstract class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty IsHitTestVisibleProperty = DependencyProperty.Register("IsHitTestVisible", typeof(bool), typeof(UIElement), new PropertyMetadata(true));

        internal UIElement visualParent;
        internal bool isLoaded;

        public Visibility Visibility { get { return (Visibility)GetValue(VisibilityProperty); } set { SetValue(VisibilityProperty, value); } }
        public bool IsHitTestVisible { get { return (bool)GetValue(IsHitTestVisibleProperty); } set { SetValue(IsHitTestVisibleProperty, value); } }

        #region Tree
        /// <summary>The elements this one shows (panels' children, content, the applied template...).</summary>
        internal virtual IEnumerable<UIElement> VisualChildren { get { return Enumerable.Empty<UIElement>(); } }

        internal UIElement VisualParent { get { return visualParent; } }

        internal override DependencyObject InheritanceParent { get { return visualParent; } }

        /// <summary>Joins child below this element (or takes it away when parent is null).</summary>
        internal static void SetVisualParent(UIElement child, UIElement parent)
        {
            if (child == null || child.visualParent == parent) return;
            var oldDc = child.GetValue(FrameworkElement.DataContextProperty);
            child.visualParent = parent;
            var fe = child as FrameworkElement;
            if (fe != null) fe.ParentChanged(oldDc);
            if (parent != null && parent.isLoaded) child.GoLive();
            else if (parent == null && child.isLoaded) child.GoDead();
        }

        /// <summary>Marks the subtree loaded and raises Loaded on it (queued, as the phone does after layout).</summary>
        internal void GoLive()
        {
            ApplyTemplates(this);
            var fresh = new List<UIElement>();
            Collect(this, fresh, true);
            if (fresh.Count == 0) return;
            foreach (var e in fresh) e.isLoaded = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var e in fresh)
                {
                    var f = e as FrameworkElement;
                    if (f != null && f.isLoaded) f.RaiseLoaded();
                }
            }));
        }

        /// <summary>Builds the templates of the controls joining a live tree (top down), as layout would.</summary>
        static void ApplyTemplates(UIElement e)
        {
            if (e.isLoaded) return;
            var c = e as Control;
            if (c != null)
            {
                try { c.ApplyTemplate(); }
                catch (Exception ex) { WindowsPhone.Host.Ui.OnUnhandled(ex); }
            }
            foreach (var child in e.VisualChildren.ToList()) ApplyTemplates(child);
        }

        internal void GoDead()
        {
            var gone = new List<UIElement>();
            Collect(this, gone, false);
            if (gone.Count == 0) return;
            foreach (var e in gone) e.isLoaded = false;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var e in gone)
                {
                    var f = e as FrameworkElement;
                    if (f != null) f.RaiseUnloaded();
                }
            }));
        }

        static void Collect(UIElement e, List<UIElement> list, bool notLoaded)
        {
            if (e.isLoaded != notLoaded) list.Add(e);
            foreach (var c in e.VisualChildren.ToList()) Collect(c, list, notLoaded);
        }
        #endregion

        #region Input events
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> DoubleTap;
        public event EventHandler<GestureEventArgs> Hold;
        public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;
                public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler LostFocus;

        /// <summary>Raises the event on this element and then on each parent until one handles it.</summary>
        internal void Bubble(RoutedEventArgs e, Action<UIElement> raise)
        {
            if (e.OriginalSource == null) e.OriginalSource = this;
            // Bubbling stops at the first element that sets Handled, so no handler further up sees
            // a handled event. On the phone, a handler added with AddHandler and handledEventsToo
            // still gets it.
            for (var el = this; el != null && !e.handled; el = el.visualParent) raise(el);
        }

        internal void RaiseTap(GestureEventArgs e) { Bubble(e, el => { el.ClassTap(e); Fire(el.Tap, el, e); }); }
        internal void RaiseDoubleTap(GestureEventArgs e) { Bubble(e, el => { el.ClassDoubleTap(e); Fire(el.DoubleTap, el, e); }); }
        internal void RaiseHold(GestureEventArgs e) { Bubble(e, el => { el.ClassHold(e); Fire(el.Hold, el, e); }); }
        internal void RaiseManipulationStarted(ManipulationStartedEventArgs e) { Bubble(e, el => { el.ClassManipulationStarted(e); Fire(el.ManipulationStarted, el, e); }); }
        internal void RaiseManipulationCompleted(ManipulationCompletedEventArgs e) { Bubble(e, el => { el.ClassManipulationCompleted(e); Fire(el.ManipulationCompleted, el, e); }); }
        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e) { Bubble(e, el => { el.ClassMouseLeftButtonDown(e); var h = el.MouseLeftButtonDown; if (h != null) h(el, e); }); }
        /// <summary>
        /// Only the class hook runs. This stub has no public MouseLeftButtonUp event, which the
        /// platform's UIElement does raise.
        /// </summary>
        internal void RaiseMouseLeftButtonUp(MouseButtonEventArgs e) { Bubble(e, el => { el.ClassMouseLeftButtonUp(e); }); }
        internal void RaiseKeyDown(KeyEventArgs e) { Bubble(e, el => { el.ClassKeyDown(e); var h = el.KeyDown; if (h != null) h(el, e); }); }
        internal void RaiseKeyUp(KeyEventArgs e) { Bubble(e, el => { el.ClassKeyUp(e); var h = el.KeyUp; if (h != null) h(el, e); }); }
        /// <summary>
        /// Focus changes reach each element up to the root, but only through the class hooks. No
        /// public GotFocus event exists here, unlike on the platform's UIElement.
        /// </summary>
        internal void RaiseGotFocus(RoutedEventArgs e) { e.OriginalSource = this; for (var el = this; el != null; el = el.visualParent) el.ClassGotFocus(e); }
        internal void RaiseLostFocus(RoutedEventArgs e) { e.OriginalSource = this; for (var el = this; el != null; el = el.visualParent) { el.ClassLostFocus(e); var h = el.LostFocus; if (h != null) h(el, e); } }

        static void Fire<T>(EventHandler<T> h, object sender, T e) { if (h != null) h(sender, e); }

        internal virtual void ClassTap(GestureEventArgs e) { }
        internal virtual void ClassDoubleTap(GestureEventArgs e) { }
        internal virtual void ClassHold(GestureEventArgs e) { }
        internal virtual void ClassManipulationStarted(ManipulationStartedEventArgs e) { }
        internal virtual void ClassManipulationCompleted(ManipulationCompletedEventArgs e) { }
        internal virtual void ClassMouseLeftButtonDown(MouseButtonEventArgs e) { }
        internal virtual void ClassMouseLeftButtonUp(MouseButtonEventArgs e) { }
        internal virtual void ClassKeyDown(KeyEventArgs e) { }
        internal virtual void ClassKeyUp(KeyEventArgs e) { }
        internal virtual void ClassGotFocus(RoutedEventArgs e) { }
        internal virtual void ClassLostFocus(RoutedEventArgs e) { }
        #endregion
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty = Inherited(DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null));
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(""));
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null);
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));
        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), new PropertyMetadata(null, (d, e) => { if (e.NewValue != null) Xaml.Themes.ApplyThemeStyle((FrameworkElement)d, (Style)e.NewValue); }));

        static DependencyProperty Inherited(DependencyProperty dp) { dp.Inherits = true; return dp; }

        internal DependencyObject logicalParent;
        internal NameScope ownScope;      // the namescope this element is the root of (its XAML, its template)
        internal NameScope memberScope;   // the namescope the XAML that created this element registered names in
        internal UIElement templateRoot;
        internal DependencyObject templatedParent;
        ResourceDictionary resources;

        public FrameworkElement() { }

        public object DataContext { get { return GetValue(DataContextProperty); } set { SetValue(DataContextProperty, value); } }
        public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double Height { get { return (double)GetValue(HeightProperty); } set { SetValue(HeightProperty, value); } }
        public Thickness Margin { get { return (Thickness)GetValue(MarginProperty); } set { SetValue(MarginProperty, value); } }
        public HorizontalAlignment HorizontalAlignment { get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); } set { SetValue(HorizontalAlignmentProperty, value); } }
        public VerticalAlignment VerticalAlignment { get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); } set { SetValue(VerticalAlignmentProperty, value); } }
        public Style Style { get { return (Style)GetValue(StyleProperty); } set { SetValue(StyleProperty, value); } }

        /// <summary>No layout runs: the set size, or the parent's, or the phone's screen.</summary>
        public double ActualWidth
        {
            get
            {
                if (!double.IsNaN(Width)) return Width;
                var n = NaturalSize;
                if (n.HasValue) return n.Value.Width;
                var p = visualParent as FrameworkElement;
                // On the phone, ActualWidth and ActualHeight stay 0 until a layout pass measures
                // the element. Here, an element with no set size, no natural size and no parent
                // reports 480 wide and 800 high. A child takes its parent's size less its own
                // margins, whatever its alignment: with a root of 480 and margins of 12 left and
                // 12 right, the child reports 456.
                return p == null ? 480 : Math.Max(0, p.ActualWidth - Margin.Left - Margin.Right);
            }
        }

        public double ActualHeight
        {
            get
            {
                if (!double.IsNaN(Height)) return Height;
                var n = NaturalSize;
                if (n.HasValue) return n.Value.Height;
                var p = visualParent as FrameworkElement;
                return p == null ? 800 : Math.Max(0, p.ActualHeight - Margin.Top - Margin.Bottom);
            }
        }

        /// <summary>The size an element takes by its content (text), when it has one.</summary>
        internal virtual Size? NaturalSize { get { return null; } }


        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        public DependencyObject Parent { get { return logicalParent ?? visualParent; } }

        internal DependencyObject TemplatedParent { get { return templatedParent; } }

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded() { var h = Loaded; if (h != null) h(this, new RoutedEventArgs { OriginalSource = this }); }

        public event RoutedEventHandler Unloaded;

        internal void RaiseUnloaded() { var h = Unloaded; if (h != null) h(this, new RoutedEventArgs { OriginalSource = this }); }

        #region Names
        public object FindName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            for (UIElement e = this; e != null; e = e.visualParent)
            {
                var f = e as FrameworkElement;
                if (f == null) continue;
                object o;
                if (f.ownScope != null && (o = f.ownScope.Find(name)) != null) return o;
                if (f.memberScope != null && (o = f.memberScope.Find(name)) != null) return o;
            }
            // When no namescope on the way up knows the name, this falls back to a depth-first
            // search of this element's visual subtree for a matching Name. The platform's FindName
            // looks only in the XAML namescope and returns null otherwise.
            return FindByName(this, name);
        }


        static object FindByName(UIElement e, string name)
        {
            var f = e as FrameworkElement;
            if (f != null && f.Name == name) return f;
            foreach (var c in e.VisualChildren)
            {
                var r = FindByName(c, name);
                if (r != null) return r;
            }
            return null;
        }

        #endregion

        #region Bindings and inherited values
        public BindingExpression SetBinding(DependencyProperty dp, Binding binding)
        {
            var be = new BindingExpression(binding);
            be.Attach(this, dp);
            return be;
        }

        public BindingExpression GetBindingExpression(DependencyProperty dp) { return GetBinding(dp); }

        internal override void OnPropertyChangedInternal(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == DataContextProperty)
            {
                if (bindings != null)
                    foreach (var kv in bindings.ToList())
                        if (kv.Key != DataContextProperty) kv.Value.Refresh();
                foreach (var c in VisualChildren.ToList())
                {
                    var f = c as FrameworkElement;
                    if (f != null) f.ParentDataContextChanged(e.OldValue);
                }
            }
        }

        void ParentDataContextChanged(object old)
        {
            var b = GetBinding(DataContextProperty);
            if (b != null) { b.Refresh(); return; }
            InheritedChanged(DataContextProperty, old);
        }

        internal void ParentChanged(object oldDataContext)
        {
            var b = GetBinding(DataContextProperty);
            if (b != null) b.Refresh();
            else InheritedChanged(DataContextProperty, oldDataContext);
            if (bindings != null)
                foreach (var kv in bindings.ToList())
                    if (kv.Key != DataContextProperty && !string.IsNullOrEmpty(kv.Value.ParentBinding.ElementName)) kv.Value.Refresh();
        }
        #endregion

        #region Templates and styles
        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return templateRoot != null ? new[] { templateRoot } : Enumerable.Empty<UIElement>(); }
        }
        #endregion

    }
}
