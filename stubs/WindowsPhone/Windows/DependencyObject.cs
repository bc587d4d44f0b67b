// Stands in for the Windows Phone platform: dependency properties (values, defaults, change callbacks,
// inherited values and the bindings set on them).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// Dependency properties for the other stubs: Register keeps each property by owner and name
    /// for Find, each object stores its own values, and reads fall back to inherited values up
    /// InheritanceParent and then to defaults. SetValueCore raises the change callback,
    /// AnyPropertyChanged and any attached binding.
    /// </summary>
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; set; }
        public PropertyChangedCallback PropertyChangedCallback { get; set; }
    }

    public struct DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty p, object oldValue, object newValue) : this()
        {
            Property = p; OldValue = oldValue; NewValue = newValue;
        }
        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new object();

        static readonly Dictionary<Type, Dictionary<string, DependencyProperty>> registry = new Dictionary<Type, Dictionary<string, DependencyProperty>>();

        internal string Name { get; private set; }
        internal Type PropertyType { get; private set; }
        internal Type OwnerType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }
        internal bool Inherits { get; set; }

        bool defaultCoerced;

        DependencyProperty() { }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return Add(name, propertyType, ownerType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Add(name, propertyType, ownerType, defaultMetadata);
        }

        static DependencyProperty Add(string name, Type propertyType, Type ownerType, PropertyMetadata md)
        {
            var dp = new DependencyProperty { Name = name, PropertyType = propertyType, OwnerType = ownerType, Metadata = md };
            lock (registry)
            {
                Dictionary<string, DependencyProperty> map;
                if (!registry.TryGetValue(ownerType, out map)) registry[ownerType] = map = new Dictionary<string, DependencyProperty>();
                map[name] = dp;
            }
            return dp;
        }

        internal object DefaultValue
        {
            get
            {
                if (Metadata != null && Metadata.DefaultValue != null)
                {
                    if (!defaultCoerced)
                    {
                        try { Metadata.DefaultValue = Xaml.XamlConvert.Coerce(Metadata.DefaultValue, PropertyType); }
                        catch (ArgumentException) { }
                        defaultCoerced = true;
                    }
                    return Metadata.DefaultValue;
                }
                return PropertyType.IsValueType && PropertyType != typeof(void) ? Activator.CreateInstance(PropertyType) : null;
            }
        }

        /// <summary>The property registered as name on the type or its bases (also runs their static constructors).</summary>
        internal static DependencyProperty Find(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                lock (registry)
                {
                    Dictionary<string, DependencyProperty> map;
                    DependencyProperty dp;
                    if (registry.TryGetValue(t, out map) && map.TryGetValue(name, out dp)) return dp;
                }
                var f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null && f.FieldType == typeof(DependencyProperty)) return (DependencyProperty)f.GetValue(null);
            }
            return null;
        }

        public override string ToString() { return OwnerType.Name + "." + Name; }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        internal Dictionary<DependencyProperty, BindingExpression> bindings;

        public Dispatcher Dispatcher { get { return Deployment.UiDispatcher; } }

        public bool CheckAccess() { return Dispatcher.CheckAccess(); }

        /// <summary>
        /// Neither this nor SetValue checks the thread, unlike Silverlight, which throws
        /// UnauthorizedAccessException when they are called off the UI thread.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            if (dp == null) throw new ArgumentNullException("dp");
            object v;
            if (values.TryGetValue(dp, out v)) return v;
            if (dp.Inherits)
            {
                var p = InheritanceParent;
                if (p != null) return p.GetValue(dp);
            }
            return dp.DefaultValue;
        }

        /// <summary>
        /// Gives the stored value even for a bound property, where Silverlight gives the
        /// BindingExpression.
        /// </summary>
        public object ReadLocalValue(DependencyProperty dp)
        {
            object v;
            return values.TryGetValue(dp, out v) ? v : DependencyProperty.UnsetValue;
        }

        internal bool HasLocalValue(DependencyProperty dp) { return values.ContainsKey(dp); }

        public void SetValue(DependencyProperty dp, object value)
        {
            if (dp == null) throw new ArgumentNullException("dp");
            var be = value as BindingExpression;
            if (be != null) { be.Attach(this, dp); return; }
            SetValueCore(dp, value, false);
        }

        /// <summary>Sets the value; fromBinding marks a value that came from the property's own binding.</summary>
        internal void SetValueCore(DependencyProperty dp, object value, bool fromBinding)
        {
            value = Xaml.XamlConvert.Coerce(value, dp.PropertyType);
            var old = GetValue(dp);
            values[dp] = value;
            Changed(dp, old, value);
            // A OneWay binding stays attached after a local value is set, whereas Silverlight
            // removes it. Here the next source change overwrites the local value.
            if (!fromBinding && bindings != null)
            {
                BindingExpression b;
                if (bindings.TryGetValue(dp, out b)) b.TargetChanged();
            }
        }


        void Changed(DependencyProperty dp, object old, object value)
        {
            if (Equals(old, value)) return;
            var e = new DependencyPropertyChangedEventArgs(dp, old, value);
            if (dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null) dp.Metadata.PropertyChangedCallback(this, e);
            OnPropertyChangedInternal(e);
            var h = AnyPropertyChanged;
            if (h != null) h(this, dp);
        }

        /// <summary>Raised after any property of this object changed (bindings watch it).</summary>
        internal event Action<DependencyObject, DependencyProperty> AnyPropertyChanged;

        /// <summary>The parent whose inherited values (DataContext) this object takes.</summary>
        internal virtual DependencyObject InheritanceParent { get { return null; } }

        internal virtual void OnPropertyChangedInternal(DependencyPropertyChangedEventArgs e) { }

        /// <summary>An inherited value changed above: tells this object (when it has no value of its own).</summary>
        internal void InheritedChanged(DependencyProperty dp, object old)
        {
            if (values.ContainsKey(dp)) return;
            Changed(dp, old, GetValue(dp));
        }

        internal BindingExpression GetBinding(DependencyProperty dp)
        {
            BindingExpression b = null;
            if (bindings != null) bindings.TryGetValue(dp, out b);
            return b;
        }
    }
}
