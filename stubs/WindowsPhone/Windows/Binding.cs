// Stands in for the Windows Phone platform: data binding. A binding reads its path from Source,
// ElementName or the target's inherited DataContext, follows PropertyChanged of every
// object on the path, and (TwoWay) writes target changes back.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Controls;

namespace System.Windows
{
    /// <summary>
    /// Data binding for the other stubs: a BindingExpression is attached through
    /// DependencyObject.SetValue, reads its path on each Refresh, follows PropertyChanged and
    /// dependency-property changes along that path, and with TwoWay writes target changes back to
    /// the path's last object.
    /// </summary>
    public sealed class PropertyPath
    {
        public PropertyPath(string path) { Path = path; }
        public string Path { get; private set; }
        public override string ToString() { return Path; }
    }
}

namespace System.Windows.Data
{
    /// <summary>
    /// Has no OneTime, which Silverlight defines as 2.
    /// </summary>
    public enum BindingMode { OneWay = 1, TwoWay = 3 }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// Has no Converter, ConverterParameter, FallbackValue or StringFormat, all of which
    /// Silverlight's Binding has, so this stub never calls an IValueConverter.
    /// </summary>
    public class Binding
    {
        public Binding() { Mode = BindingMode.OneWay; }
        public Binding(string path) : this() { if (path != null) Path = new PropertyPath(path); }

        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; }
        public object Source { get; set; }
        public string ElementName { get; set; }
    }

    public sealed class BindingExpression
    {
        readonly Binding binding;
        DependencyObject target;
        DependencyProperty property;
        readonly List<INotifyPropertyChanged> watched = new List<INotifyPropertyChanged>();
        readonly List<DependencyObject> watchedDO = new List<DependencyObject>();
        object leaf;           // the object holding the path's last member
        string leafName;
        bool updating;

        internal BindingExpression(Binding binding) { this.binding = binding; }

        public Binding ParentBinding { get { return binding; } }

        internal void Attach(DependencyObject t, DependencyProperty dp)
        {
            var old = t.GetBinding(dp);
            if (old != null) old.Detach();
            target = t; property = dp;
            if (t.bindings == null) t.bindings = new Dictionary<DependencyProperty, BindingExpression>();
            t.bindings[dp] = this;
            Refresh();
        }

        internal void Detach()
        {
            Unwatch();
            target = null;
        }

        void Unwatch()
        {
            foreach (var n in watched) n.PropertyChanged -= OnSourceChanged;
            watched.Clear();
            foreach (var d in watchedDO) d.AnyPropertyChanged -= OnSourceDPChanged;
            watchedDO.Clear();
        }

        object ResolveSource()
        {
            if (binding.Source != null) return binding.Source;
            var fe = target as FrameworkElement;
            if (!string.IsNullOrEmpty(binding.ElementName)) return fe == null ? null : fe.FindName(binding.ElementName);
            if (fe == null) return null;
            if (property == FrameworkElement.DataContextProperty && target == fe)
            {
                var p = fe.InheritanceParent;
                return p == null ? null : p.GetValue(FrameworkElement.DataContextProperty);
            }
            return fe.DataContext;
        }

        /// <summary>Reads the source again and gives the value to the target.</summary>
        internal void Refresh()
        {
            if (target == null) return;
            if (!target.CheckAccess()) { var t = target; t.Dispatcher.BeginInvoke(new Action(Refresh)); return; }
            Unwatch();
            leaf = null; leafName = null;
            bool ok = true;
            object value = ResolveSource();
            string path = binding.Path == null ? null : binding.Path.Path;
            if (!string.IsNullOrEmpty(path))
            {
                // Splits the path on dots only. Indexers such as Items[0], which Silverlight
                // resolves, make the lookup fail here and give the property's default value.
                var parts = path.Split('.');
                for (int i = 0; i < parts.Length; i++)
                {
                    if (value == null) { ok = false; break; }
                    Watch(value, i == parts.Length - 1);
                    leaf = value; leafName = parts[i];
                    if (!TryGet(value, parts[i], out value)) { ok = false; break; }
                }
            }
            if (!ok) value = property.DefaultValue;
            try { value = Xaml.XamlConvert.Coerce(value, property.PropertyType); }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                value = property.DefaultValue;   // the phone only traces a value that doesn't fit
            }
            updating = true;
            try { target.SetValueCore(property, value, true); }
            finally { updating = false; }
        }

        void Watch(object o, bool last)
        {
            var n = o as INotifyPropertyChanged;
            if (n != null) { n.PropertyChanged += OnSourceChanged; watched.Add(n); }
            var d = o as DependencyObject;
            if (d != null) { d.AnyPropertyChanged += OnSourceDPChanged; watchedDO.Add(d); }
        }

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (updating || target == null) return;
            Refresh();
        }

        void OnSourceDPChanged(DependencyObject d, DependencyProperty dp)
        {
            if (updating || target == null) return;
            if (binding.Path != null && binding.Path.Path != null && Array.IndexOf(binding.Path.Path.Split('.'), dp.Name) < 0) return;
            Refresh();
        }

        static bool TryGet(object o, string member, out object value)
        {
            value = null;
            var pi = FindProperty(o.GetType(), member);
            if (pi != null)
            {
                try { value = pi.GetValue(o, null); }
                catch (TargetInvocationException) { return false; }
                return true;
            }
            var d = o as DependencyObject;
            var dp = d == null ? null : DependencyProperty.Find(o.GetType(), member);
            if (dp == null) return false;
            value = d.GetValue(dp);
            return true;
        }

        static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (pi != null && pi.GetIndexParameters().Length == 0) return pi;
            }
            return null;
        }

        /// <summary>The target's value changed (not through this binding).</summary>
        internal void TargetChanged()
        {
            // Writes back on every change of the target, whereas Silverlight waits until a TextBox
            // loses focus before it updates the source from Text.
            if (updating || binding.Mode != BindingMode.TwoWay) return;
            UpdateSource();
        }

        public void UpdateSource()
        {
            if (target == null || binding.Mode != BindingMode.TwoWay || leaf == null || leafName == null) return;
            object value = target.GetValue(property);
            var pi = FindProperty(leaf.GetType(), leafName);
            Type type = pi != null ? pi.PropertyType : null;
            DependencyProperty dp = null;
            if (pi == null && leaf is DependencyObject) { dp = DependencyProperty.Find(leaf.GetType(), leafName); if (dp != null) type = dp.PropertyType; }
            if (type == null) return;
            updating = true;
            try
            {
                value = Xaml.XamlConvert.Coerce(value, type);
                if (pi != null) { if (pi.CanWrite) pi.SetValue(leaf, value, null); }
                else ((DependencyObject)leaf).SetValue(dp, value);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is TargetInvocationException)
            {
                // the phone keeps the source as it was when the value doesn't fit or its setter throws
            }
            finally { updating = false; }
        }
    }
}
