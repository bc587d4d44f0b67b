// Stands in for the Windows Phone platform: item lists. An ItemsControl shows Items or ItemsSource
// (following INotifyCollectionChanged) through one container per item, a templated one in its
// template's ItemsPresenter; ListBox keeps a selection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    /// <summary>The items of an ItemsControl: its own list, or (read-only) a view of ItemsSource.</summary>
    public sealed class ItemCollection : IList, IEnumerable<object>, INotifyCollectionChanged
    {
        readonly List<object> items = new List<object>();
        internal bool FromSource;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        internal void Reset(IEnumerable source)
        {
            items.Clear();
            if (source != null) foreach (var o in source) items.Add(o);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        void Raise(NotifyCollectionChangedEventArgs e) { var h = CollectionChanged; if (h != null) h(this, e); }

        void Check() { if (FromSource) throw new InvalidOperationException("Operation not supported while ItemsSource is set."); }

        public object this[int index]
        {
            get { return items[index]; }
            set { Check(); var old = items[index]; items[index] = value; Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index)); }
        }

        public int Count { get { return items.Count; } }
        public bool IsReadOnly { get { return FromSource; } }
        public bool IsFixedSize { get { return false; } }
        public int Add(object value) { Check(); items.Add(value); Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, items.Count - 1)); return items.Count - 1; }
        public void Insert(int index, object value) { Check(); items.Insert(index, value); Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, index)); }
        public void Remove(object value) { Check(); int i = items.IndexOf(value); if (i >= 0) RemoveAt(i); }
        public void RemoveAt(int index) { Check(); var o = items[index]; items.RemoveAt(index); Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, o, index)); }
        public void Clear() { Check(); items.Clear(); Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); }
        public bool Contains(object value) { return items.Contains(value); }
        public int IndexOf(object value) { return items.IndexOf(value); }
        public void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return items; } }
        public IEnumerator<object> GetEnumerator() { return items.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// This generator only looks up containers by item or by index. The platform's generator also
    /// maps a container back to its item and index.
    /// </summary>
    public sealed class ItemContainerGenerator
    {
        readonly ItemsControl owner;
        internal ItemContainerGenerator(ItemsControl owner) { this.owner = owner; }

        public DependencyObject ContainerFromItem(object item)
        {
            int i = owner.Items.IndexOf(item);
            return i < 0 ? null : ContainerFromIndex(i);
        }

        public DependencyObject ContainerFromIndex(int index)
        {
            return index >= 0 && index < owner.containers.Count ? owner.containers[index] : null;
        }


    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), new PropertyMetadata(null, (d, e) => ((ItemsControl)d).SourceChanged(e.OldValue as IEnumerable, e.NewValue as IEnumerable)));
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), new PropertyMetadata(null, (d, e) => ((ItemsControl)d).Regenerate(true)));

        readonly ItemCollection items = new ItemCollection();
        readonly ItemContainerGenerator generator;
        internal readonly List<UIElement> containers = new List<UIElement>();
        ItemsPresenter presenter;

        public ItemsControl()
        {
            generator = new ItemContainerGenerator(this);
            items.CollectionChanged += (s, e) => Regenerate(false);
        }

        public ItemCollection Items { get { return items; } }
        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public DataTemplate ItemTemplate { get { return (DataTemplate)GetValue(ItemTemplateProperty); } set { SetValue(ItemTemplateProperty, value); } }
        public ItemContainerGenerator ItemContainerGenerator { get { return generator; } }

        /// <summary>
        /// Setting ItemsSource here silently replaces whatever Items already holds. The platform
        /// throws InvalidOperationException when Items is not empty as ItemsSource is set.
        /// </summary>
        void SourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            var o = oldSource as INotifyCollectionChanged;
            if (o != null) o.CollectionChanged -= OnSourceCollectionChanged;
            var n = newSource as INotifyCollectionChanged;
            if (n != null) n.CollectionChanged += OnSourceCollectionChanged;
            items.FromSource = newSource != null;
            items.Reset(newSource);
        }

        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!CheckAccess()) { Dispatcher.BeginInvoke(new Action(() => OnSourceCollectionChanged(sender, e))); return; }
            if (sender != ItemsSource) return;
            items.Reset(ItemsSource);
        }

        /// <summary>Gives every item its container, keeping the containers of items that stay.</summary>
        void Regenerate(bool all)
        {
            var old = new Dictionary<object, Queue<UIElement>>(new RefEq());
            var oldList = containers.ToList();
            var oldItems = oldList.Select(c => c.ReadLocalValue(ItemForContainerProperty)).ToList();
            if (!all)
                for (int i = 0; i < oldList.Count; i++)
                {
                    var key = oldItems[i] ?? NullKey;
                    Queue<UIElement> q;
                    if (!old.TryGetValue(key, out q)) old[key] = q = new Queue<UIElement>();
                    q.Enqueue(oldList[i]);
                }
            containers.Clear();
            var kept = new HashSet<UIElement>();
            bool presented = presenter != null || (templateRoot == null && !OwnStyleKey);
            foreach (var item in presented ? items : Enumerable.Empty<object>())
            {
                Queue<UIElement> q;
                UIElement c;
                if (old.TryGetValue(item ?? NullKey, out q) && q.Count > 0) c = q.Dequeue();
                else
                {
                    c = IsItemItsOwnContainerOverride(item) ? item as UIElement : GetContainerForItemOverride() as UIElement;
                    if (c == null) continue;
                    c.SetValue(ItemForContainerProperty, item);
                    containers.Add(c);
                    SetVisualParent(c, this);
                    if (c != item) PrepareContainerForItemOverride(c, item);
                    kept.Add(c);
                    continue;
                }
                containers.Add(c);
                kept.Add(c);
            }
            foreach (var c in oldList)
                if (!kept.Contains(c))
                    SetVisualParent(c, null);
            ContainersChanged();
        }

        static readonly object NullKey = new object();
        internal static readonly DependencyProperty ItemForContainerProperty = DependencyProperty.RegisterAttached("ItemForContainer", typeof(object), typeof(ItemsControl), null);

        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        internal virtual void ContainersChanged() { }

        /// <summary>The items get containers where the template places them (its ItemsPresenter).</summary>
        internal override void TemplateBuilt()
        {
            presenter = TemplateParts<ItemsPresenter>().FirstOrDefault(p => p.TemplatedParent == this);
            Regenerate(true);
        }


        protected virtual bool IsItemItsOwnContainerOverride(object item) { return item is UIElement; }

        protected virtual DependencyObject GetContainerForItemOverride() { return new ContentPresenter(); }

        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var cc = element as ContentControl;
            var cp = element as ContentPresenter;
            var fe = element as FrameworkElement;
            if (fe != null && !(item is UIElement)) fe.DataContext = item;
            if (cc != null) { cc.ContentTemplate = ItemTemplate; cc.Content = item; }
            else if (cp != null) { cp.ContentTemplate = ItemTemplate; cp.Content = item; }
        }


        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return templateRoot != null ? base.VisualChildren : containers.ToList(); }
        }


    }

    /// <summary>Shows the item containers of the ItemsControl whose template holds it.</summary>
    public sealed class ItemsPresenter : FrameworkElement
    {
        internal override IEnumerable<UIElement> VisualChildren
        {
            get { var owner = TemplatedParent as ItemsControl; return owner == null ? Enumerable.Empty<UIElement>() : owner.containers.ToList(); }
        }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems ?? new List<object>();
            AddedItems = addedItems ?? new List<object>();
        }
        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    [ContentProperty("Content")]
    public class ListBoxItem : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(ListBoxItem), new PropertyMetadata(false, (d, e) => ((ListBoxItem)d).SelectedChanged((bool)e.NewValue)));

        internal bool syncing;

        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }

        void SelectedChanged(bool v)
        {
            if (syncing) return;
            var owner = VisualParent as Selector;
            if (owner != null) owner.ContainerSelected(this, v);
        }

        /// <summary>A touch released on the item picks it (as the phone's list does).</summary>
        internal override void ClassMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.ClassMouseLeftButtonUp(e);
            var owner = VisualParent as Selector;
            if (owner != null && IsEnabled) owner.ContainerClicked(this);
        }
    }


    public class ListBox : Selector
    {
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ListBox), null);

        public SelectionMode SelectionMode { get { return (SelectionMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }

        public IList SelectedItems { get { return selectedItems; } }

        /// <summary>
        /// Here Extended works like Multiple, so a plain click toggles its item. On the platform, a
        /// plain click in Extended mode replaces the selection, and only Ctrl or Shift adds to it.
        /// </summary>
        internal override bool Multi { get { return SelectionMode != SelectionMode.Single; } }


        protected override bool IsItemItsOwnContainerOverride(object item) { return item is ListBoxItem; }
        protected override DependencyObject GetContainerForItemOverride() { return new ListBoxItem(); }
    }

    /// <summary>
    /// This ComboBox adds nothing to Selector. Its items get the base ContentPresenter containers
    /// instead of the platform's ComboBoxItem, so clicking an item does not select it, and there is
    /// no drop-down.
    /// </summary>
    public class ComboBox : Selector { }
}

namespace System.Windows.Controls.Primitives
{
    using System.Windows.Controls;

    /// <summary>Selection over the items: SelectedItem, SelectedIndex, the selected list, SelectionChanged.</summary>
    public abstract class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), new PropertyMetadata(null, (d, e) => ((Selector)d).SelectedItemSet(e.NewValue)));
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Selector), new PropertyMetadata(-1, (d, e) => ((Selector)d).SelectedIndexSet((int)e.NewValue)));

        internal readonly List<object> selected = new List<object>();
        internal readonly List<object> selectedItems = new List<object>();
        bool syncing;

        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }

        public event SelectionChangedEventHandler SelectionChanged;

        internal virtual bool Multi { get { return false; } }

        void SelectedItemSet(object item)
        {
            if (syncing) return;
            if (item == null) { ChangeSelection(new List<object>(), selected.ToList()); return; }
            if (!Items.Contains(item)) { Sync(); return; }
            if (selected.Count == 1 && Equals(selected[0], item)) { Sync(); return; }
            ChangeSelection(new List<object> { item }, selected.Where(o => !Equals(o, item)).ToList());
        }

        void SelectedIndexSet(int index)
        {
            if (syncing) return;
            if (index < 0 || index >= Items.Count) { ChangeSelection(new List<object>(), selected.ToList()); return; }
            SelectedItemSet(Items[index]);
        }

        internal void ContainerSelected(ListBoxItem c, bool on)
        {
            int i = containers.IndexOf(c);
            if (i < 0) return;
            var item = Items[i];
            if (on && !selected.Contains(item))
                ChangeSelection(new List<object> { item }, Multi ? new List<object>() : selected.ToList());
            else if (!on && selected.Contains(item))
                ChangeSelection(new List<object>(), new List<object> { item });
        }

        internal void ContainerClicked(ListBoxItem c)
        {
            int i = containers.IndexOf(c);
            if (i < 0) return;
            var item = Items[i];
            if (Multi) ContainerSelected(c, !selected.Contains(item));
            else if (!selected.Contains(item) || selected.Count > 1) ContainerSelected(c, true);
        }

        /// <summary>Applies a change of the selection and raises SelectionChanged once.</summary>
        internal void ChangeSelection(IList<object> added, IList<object> removed)
        {
            var rem = removed.Where(o => selected.Contains(o)).ToList();
            var add = added.Where(o => !selected.Contains(o) || rem.Contains(o)).ToList();
            foreach (var o in rem) selected.Remove(o);
            foreach (var o in add) if (!selected.Contains(o)) selected.Add(o);
            if (add.Count == 0 && rem.Count == 0) { Sync(); return; }
            Sync();
            var h = SelectionChanged;
            if (h != null) h(this, new SelectionChangedEventArgs(rem, add) { OriginalSource = this });
        }

        /// <summary>Brings SelectedItem, SelectedIndex, the selected list and the containers in line with the selection.</summary>
        void Sync()
        {
            syncing = true;
            try
            {
                var first = selected.Count > 0 ? selected[0] : null;
                SetValueCore(SelectedItemProperty, first, false);
                SetValueCore(SelectedIndexProperty, first == null ? -1 : Items.IndexOf(first), false);
                selectedItems.Clear();
                selectedItems.AddRange(selected);
                for (int i = 0; i < containers.Count && i < Items.Count; i++)
                {
                    var c = containers[i] as ListBoxItem;
                    if (c == null) continue;
                    c.syncing = true;
                    try { c.IsSelected = selected.Contains(Items[i]); }
                    finally { c.syncing = false; }
                }
            }
            finally { syncing = false; }
        }

        internal override void ContainersChanged()
        {
            var gone = selected.Where(o => !Items.Contains(o)).ToList();
            if (gone.Count > 0) ChangeSelection(new List<object>(), gone);
            else if (!syncing) Sync();
        }
    }
}
