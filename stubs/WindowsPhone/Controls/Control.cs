// Stands in for the Windows Phone platform: controls, content, panels and templates. Templates are
// kept as XAML and built when applied; nothing is laid out or drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    public class ResourceDictionary : DependencyObject, IDictionary<object, object>, IDictionary
    {
        readonly Dictionary<object, object> items = new Dictionary<object, object>();


        /// <summary>The value under key, or null.</summary>
        public object this[object key]
        {
            get { object v; return key != null && items.TryGetValue(key, out v) ? v : null; }
            set { items[key] = value; }
        }

        public int Count { get { return items.Count; } }
        public ICollection<object> Keys { get { return items.Keys; } }
        public ICollection<object> Values { get { return items.Values; } }
        public bool IsReadOnly { get { return false; } }
        public void Add(object key, object value) { items.Add(key, value); }
        public bool Contains(object key) { return this[key] != null || items.ContainsKey(key); }
        public bool ContainsKey(object key) { return Contains(key); }
        public bool Remove(object key) { return items.Remove(key); }
        public bool TryGetValue(object key, out object value) { value = this[key]; return value != null; }
        public void Clear() { items.Clear(); }
        public void Add(KeyValuePair<object, object> item) { items.Add(item.Key, item.Value); }
        public bool Contains(KeyValuePair<object, object> item) { return items.Contains(item); }
        public void CopyTo(KeyValuePair<object, object>[] array, int arrayIndex) { ((ICollection<KeyValuePair<object, object>>)items).CopyTo(array, arrayIndex); }
        public bool Remove(KeyValuePair<object, object> item) { return items.Remove(item.Key); }
        public IEnumerator<KeyValuePair<object, object>> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        bool IDictionary.IsFixedSize { get { return false; } }
        ICollection IDictionary.Keys { get { return items.Keys; } }
        ICollection IDictionary.Values { get { return items.Values; } }
        void IDictionary.Remove(object key) { items.Remove(key); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return items.GetEnumerator(); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return items; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
    }

    public abstract class SetterBase : DependencyObject { }

    public sealed class Setter : SetterBase
    {
        public Setter() { }
        public DependencyProperty Property { get; set; }
        public object Value { get; set; }
        /// <summary>The property's name as the XAML gave it (resolved against the style's target).</summary>
        internal string PropertyName { get; set; }

        internal DependencyProperty ResolveProperty(Type target)
        {
            if (Property == null && PropertyName != null) Property = DependencyProperty.Find(target, PropertyName);
            return Property;
        }
    }

    public sealed class SetterBaseCollection : Collection<SetterBase> { }

    [ContentProperty("Setters")]
    public sealed class Style : DependencyObject
    {
        readonly SetterBaseCollection setters = new SetterBaseCollection();
        public Style() { }
        public Type TargetType { get; set; }
        public SetterBaseCollection Setters { get { return setters; } }
    }

    /// <summary>A piece of XAML kept as written; LoadContent builds a fresh tree of it each time.</summary>
    public abstract class FrameworkTemplate : DependencyObject
    {
        internal XElement Content;
        internal object Component;
        internal Assembly Assembly;

        internal UIElement Build(DependencyObject templatedParent, out NameScope scope)
        {
            scope = new NameScope();
            if (Content == null) return null;
            return Xaml.XamlLoader.LoadTemplate(this, templatedParent, scope) as UIElement;
        }
    }

    public sealed class DataTemplate : FrameworkTemplate
    {
        public DependencyObject LoadContent() { NameScope s; return Build(null, out s); }
    }
}

namespace System.Windows.Controls
{
    public sealed class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }


    public enum Orientation { Vertical, Horizontal }
    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }
    public enum SelectionMode { Single, Multiple }


    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), new PropertyMetadata(null, (d, e) => ((Control)d).TemplateChanged()));
        /// <summary>
        /// A plain property here: setting it false on a parent does not disable the controls
        /// inside, whereas in Silverlight a control is disabled when its parent is.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(Control), new PropertyMetadata(20.0));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(Control), null);
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(Control), null);
        public static readonly DependencyProperty IsTabStopProperty = DependencyProperty.Register("IsTabStop", typeof(bool), typeof(Control), new PropertyMetadata(true));

        bool templateApplied;
        bool themeApplied;
        NameScope templateScope;

        public Control() { }

        public ControlTemplate Template { get { return (ControlTemplate)GetValue(TemplateProperty); } set { SetValue(TemplateProperty, value); } }
        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public HorizontalAlignment HorizontalContentAlignment { get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); } set { SetValue(HorizontalContentAlignmentProperty, value); } }
        public bool IsTabStop { get { return (bool)GetValue(IsTabStopProperty); } set { SetValue(IsTabStopProperty, value); } }


        /// <summary>The type whose style in the assembly's Themes/generic.xaml gives the template.</summary>
        protected object DefaultStyleKey { get; set; }

        /// <summary>DefaultStyleKey names a type of the project's: the control shows only what its template presents.</summary>
        internal bool OwnStyleKey { get { var t = DefaultStyleKey as Type; return t != null && t.Assembly != typeof(Control).Assembly; } }

        #region Templates
        /// <summary>Builds the template (from Template, or from the theme style of DefaultStyleKey) and calls OnApplyTemplate.</summary>
        public bool ApplyTemplate()
        {
            if (templateApplied) return false;
            if (!themeApplied)
            {
                themeApplied = true;
                var style = Xaml.Themes.StyleFor(DefaultStyleKey as Type);
                if (style != null) Xaml.Themes.ApplyThemeStyle(this, style);
            }
            var t = Template;
            if (t == null) return false;
            templateApplied = true;
            NameScope scope;
            var root = t.Build(this, out scope);
            templateScope = scope;
            templateRoot = root;
            if (root is FrameworkElement) ((FrameworkElement)root).ownScope = scope;
            SetVisualParent(root, this);
            TemplateBuilt();
            OnApplyTemplate();
            return true;
        }

        internal virtual void TemplateBuilt() { }

        void TemplateChanged()
        {
            if (!templateApplied) return;
            var old = templateRoot;
            templateApplied = false;
            templateRoot = null;
            templateScope = null;
            SetVisualParent(old, null);
            if (isLoaded) ApplyTemplate();
        }

        public virtual void OnApplyTemplate() { }

        protected DependencyObject GetTemplateChild(string childName)
        {
            return templateScope == null ? null : templateScope.Find(childName) as DependencyObject;
        }

        internal IEnumerable<T> TemplateParts<T>() where T : UIElement
        {
            if (templateRoot == null) return Enumerable.Empty<T>();
            return Descendants(templateRoot).OfType<T>();
        }

        static IEnumerable<UIElement> Descendants(UIElement e)
        {
            yield return e;
            foreach (var c in e.VisualChildren) foreach (var d in Descendants(c)) yield return d;
        }
        #endregion

        #region Focus and input
        public bool Focus()
        {
            // Unlike Silverlight, IsTabStop is not checked, so a control with IsTabStop false
            // still takes focus here.
            if (!IsEnabled || Visibility != Visibility.Visible) return false;
            var prev = FocusManager.focused as UIElement;
            if (prev == this) return true;
            FocusManager.focused = this;
            if (prev != null) prev.RaiseLostFocus(new RoutedEventArgs());
            RaiseGotFocus(new RoutedEventArgs());
            return true;
        }

        internal override void ClassKeyDown(KeyEventArgs e) { OnKeyDown(e); }
        internal override void ClassKeyUp(KeyEventArgs e) { OnKeyUp(e); }
        internal override void ClassGotFocus(RoutedEventArgs e) { if (e.OriginalSource == this) OnGotFocus(e); }
        internal override void ClassMouseLeftButtonDown(MouseButtonEventArgs e) { OnMouseLeftButtonDown(e); }
        internal override void ClassMouseLeftButtonUp(MouseButtonEventArgs e) { OnMouseLeftButtonUp(e); }

        protected virtual void OnKeyDown(KeyEventArgs e) { }
        protected virtual void OnKeyUp(KeyEventArgs e) { }
        protected virtual void OnGotFocus(RoutedEventArgs e) { }
        protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e) { }
        protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e) { }
        #endregion
    }

    /// <summary>Shows one content object: an element as it is, other data through a template or as text.</summary>
    internal sealed class ContentHost
    {
        readonly UIElement owner;
        UIElement shown;
        object shownFor;
        DataTemplate shownTemplate;

        public ContentHost(UIElement owner) { this.owner = owner; }


        public void Show(object content, DataTemplate template)
        {
            if (shown != null && ReferenceEquals(shownFor, content) && shownTemplate == template) return;
            var old = shown;
            shown = null;
            if (old != null) UIElement.SetVisualParent(old, null);
            shownFor = content; shownTemplate = template;
            if (content is UIElement) shown = (UIElement)content;
            else if (template != null)
            {
                shown = template.LoadContent() as UIElement;
                var f = shown as FrameworkElement;
                if (f != null && content != null) f.DataContext = content;
            }
            else if (content != null) shown = new TextBlock { Text = content.ToString() };
            if (shown != null) UIElement.SetVisualParent(shown, owner);
        }

        public IEnumerable<UIElement> Children { get { return shown == null ? Enumerable.Empty<UIElement>() : new[] { shown }; } }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null, (d, e) => ((ContentControl)d).ContentChangedCore(e.OldValue, e.NewValue)));
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentControl), new PropertyMetadata(null, (d, e) => ((ContentControl)d).Present()));

        readonly ContentHost host;
        internal ContentPresenter presenter;

        public ContentControl() { host = new ContentHost(this); }

        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }

        void ContentChangedCore(object oldContent, object newContent)
        {
            var f = newContent as FrameworkElement;
            if (f != null) f.logicalParent = this;
            var o = oldContent as FrameworkElement;
            if (o != null && o.logicalParent == this) o.logicalParent = null;
            Present();
        }

        internal void Present()
        {
            if (presenter != null) presenter.ShowFromOwner();
            else if (!OwnStyleKey) host.Show(Content, ContentTemplate);
        }

        internal override void TemplateBuilt()
        {
            presenter = TemplateParts<ContentPresenter>().FirstOrDefault(p => p.TemplatedParent == this);
            if (presenter != null) { host.Show(null, null); presenter.ShowFromOwner(); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return templateRoot != null ? base.VisualChildren : host.Children; }
        }
    }

    [ContentProperty("Content")]
    public class ContentPresenter : FrameworkElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter), new PropertyMetadata(null, (d, e) => ((ContentPresenter)d).Present()));
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentPresenter), new PropertyMetadata(null, (d, e) => ((ContentPresenter)d).Present()));

        readonly ContentHost host;

        public ContentPresenter() { host = new ContentHost(this); }

        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }

        void Present()
        {
            var owner = TemplatedParent as ContentControl;
            if (owner != null && owner.presenter == this && !HasLocalValue(ContentProperty)) { ShowFromOwner(); return; }
            host.Show(Content, ContentTemplate);
        }

        internal void ShowFromOwner()
        {
            var owner = (ContentControl)TemplatedParent;
            host.Show(HasLocalValue(ContentProperty) ? Content : owner.Content, HasLocalValue(ContentTemplateProperty) ? ContentTemplate : owner.ContentTemplate);
        }

        internal override IEnumerable<UIElement> VisualChildren { get { return host.Children; } }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), new PropertyMetadata(null, (d, e) =>
        {
            var u = (UserControl)d;
            SetVisualParent(e.OldValue as UIElement, null);
            SetVisualParent(e.NewValue as UIElement, u);
        }));

        public UIElement Content { get { return (UIElement)GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { var c = Content; return c == null ? Enumerable.Empty<UIElement>() : new[] { c }; }
        }
    }

    #region Panels
    public sealed class UIElementCollection : IList<UIElement>, IList
    {
        readonly List<UIElement> items = new List<UIElement>();
        readonly UIElement owner;

        internal UIElementCollection(UIElement owner) { this.owner = owner; }

        public UIElement this[int index]
        {
            get { return items[index]; }
            // Unlike Insert, replacing an item checks neither null nor an existing parent. An
            // element that is already the child of another element is accepted without the error
            // Silverlight raises.
            set { var old = items[index]; items[index] = value; UIElement.SetVisualParent(old, null); UIElement.SetVisualParent(value, owner); }
        }

        public int Count { get { return items.Count; } }
        public bool IsReadOnly { get { return false; } }
        public void Add(UIElement item) { Insert(items.Count, item); }
        public void Insert(int index, UIElement item)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (item.visualParent != null && item.visualParent != owner)
                throw new InvalidOperationException("Element is already the child of another element.");
            items.Insert(index, item);
            UIElement.SetVisualParent(item, owner);
        }
        public bool Remove(UIElement item) { if (!items.Remove(item)) return false; UIElement.SetVisualParent(item, null); return true; }
        public void RemoveAt(int index) { var e = items[index]; items.RemoveAt(index); UIElement.SetVisualParent(e, null); }
        public void Clear() { var all = items.ToList(); items.Clear(); foreach (var e in all) UIElement.SetVisualParent(e, null); }
        public bool Contains(UIElement item) { return items.Contains(item); }
        public int IndexOf(UIElement item) { return items.IndexOf(item); }
        public void CopyTo(UIElement[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
        public IEnumerator<UIElement> GetEnumerator() { return items.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        int IList.Add(object value) { Add((UIElement)value); return items.Count - 1; }
        bool IList.Contains(object value) { return Contains(value as UIElement); }
        int IList.IndexOf(object value) { return IndexOf(value as UIElement); }
        void IList.Insert(int index, object value) { Insert(index, (UIElement)value); }
        void IList.Remove(object value) { Remove(value as UIElement); }
        object IList.this[int index] { get { return this[index]; } set { this[index] = (UIElement)value; } }
        bool IList.IsFixedSize { get { return false; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return items; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
    }

    [ContentProperty("Children")]
    public abstract class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Panel), null);
        readonly UIElementCollection children;
        protected Panel() { children = new UIElementCollection(this); }
        public UIElementCollection Children { get { return children; } }
        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        internal override IEnumerable<UIElement> VisualChildren { get { return children; } }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public RowDefinition() { Height = new GridLength(1, GridUnitType.Star); }
        public GridLength Height { get; set; }
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star); }
        public GridLength Width { get; set; }
    }

    public sealed class RowDefinitionCollection : Collection<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : Collection<ColumnDefinition> { }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        readonly RowDefinitionCollection rows = new RowDefinitionCollection();
        readonly ColumnDefinitionCollection columns = new ColumnDefinitionCollection();

        public RowDefinitionCollection RowDefinitions { get { return rows; } }
        public ColumnDefinitionCollection ColumnDefinitions { get { return columns; } }

    }

    public class StackPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(StackPanel), null);
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
    }


    #endregion

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Border), new PropertyMetadata(null, (d, e) =>
        {
            SetVisualParent(e.OldValue as UIElement, null);
            SetVisualParent(e.NewValue as UIElement, (Border)d);
        }));

        public UIElement Child { get { return (UIElement)GetValue(ChildProperty); } set { SetValue(ChildProperty, value); } }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { var c = Child; return c == null ? Enumerable.Empty<UIElement>() : new[] { c }; }
        }
    }

    public class ScrollViewer : ContentControl
    {
        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }
        /// <summary>
        /// Plain properties here, whereas Silverlight's are dependency properties, so styles and
        /// bindings cannot set them. Both default to Disabled, whereas Silverlight's vertical
        /// default is Visible.
        /// </summary>
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
    }
}
