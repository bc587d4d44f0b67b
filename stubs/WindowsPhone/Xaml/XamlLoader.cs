// Stands in for the Windows Phone platform: the XAML reader. It builds stand-in objects from a page's
// or control's embedded XAML: types from the xmlns, attributes as properties, attached properties and
// events (hooked to the component's methods), property elements, content, {Binding}, {StaticResource},
// {TemplateBinding}; templates are kept as XAML and built when used.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace System.Windows.Xaml
{
    internal static class XamlLoader
    {
        internal const string PresentationNs = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        internal const string XNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly XNamespace xx = XNs;

        /// <summary>
        /// Unprefixed or presentation-namespace elements are looked up only in these two CLR
        /// namespaces. The platform's presentation namespace also covers others, such as
        /// System.Windows.Shapes and System.Windows.Media.
        /// </summary>
        static readonly string[] presentationNamespaces = { "System.Windows.Controls", "System.Windows" };

        sealed class Context
        {
            public object Component;
            public Assembly Assembly;
            public NameScope Scope;
            public DependencyObject TemplatedParent;
            public readonly List<object> Building = new List<object>();
            public readonly List<Tuple<DependencyObject, DependencyProperty, Binding>> Bindings = new List<Tuple<DependencyObject, DependencyProperty, Binding>>();
        }

        #region Entry points
        /// <summary>Application.LoadComponent: builds the XAML resource "/Asm;component/path" onto component.</summary>
        public static void LoadComponent(object component, Uri uri)
        {
            Assembly asm;
            string path;
            if (!Resources.Split(uri, component == null ? null : component.GetType().Assembly, out asm, out path) || asm == null)
                throw new XamlParseException("Cannot find the XAML resource " + uri);
            var text = Resources.ReadText(asm, path);
            if (text == null) throw new XamlParseException("Cannot find the XAML resource " + uri);
            Load(text, component, asm, uri.OriginalString);
        }

        public static object Load(string xaml, object component, Assembly asm) { return Load(xaml, component, asm, null); }

        static object Load(string xaml, object component, Assembly asm, string where)
        {
            XDocument doc;
            try { doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo); }
            catch (XmlException ex) { throw new XamlParseException((where ?? "XAML") + ": " + ex.Message, ex); }
            var ctx = new Context { Component = component, Assembly = asm ?? (component == null ? null : component.GetType().Assembly), Scope = new NameScope() };
            var result = Build(doc.Root, ctx, component, where);
            var fe = result as FrameworkElement;
            if (fe != null) fe.ownScope = ctx.Scope;
            Finish(ctx);
            return result;
        }

        /// <summary>Builds a template's content (a fresh tree with its own namescope).</summary>
        public static object LoadTemplate(FrameworkTemplate t, DependencyObject templatedParent, NameScope scope)
        {
            var ctx = new Context { Component = t.Component, Assembly = t.Assembly, Scope = scope, TemplatedParent = templatedParent };
            var result = Build(t.Content, ctx, null, null);
            var fe = result as FrameworkElement;
            if (fe != null) fe.ownScope = scope;
            Finish(ctx);
            return result;
        }

        static void Finish(Context ctx)
        {
            foreach (var b in ctx.Bindings)
            {
                try { b.Item1.SetValue(b.Item2, new BindingExpression(b.Item3)); }
                catch (Exception ex) { throw new XamlParseException("Binding " + b.Item2 + ": " + ex.Message, ex); }
            }
        }
        #endregion

        static XamlParseException Error(XObject at, string where, string message, Exception inner = null)
        {
            var li = at as IXmlLineInfo;
            string pos = li != null && li.HasLineInfo() ? " [Line: " + li.LineNumber + " Position: " + li.LinePosition + "]" : "";
            return new XamlParseException((where != null ? where + ": " : "") + message + pos, inner);
        }

        #region Objects
        static object Build(XElement el, Context ctx, object existing, string where)
        {
            var type = ResolveType(el.Name, ctx.Assembly);
            if (type == null) throw Error(el, where, "The type '" + el.Name.LocalName + "' was not found (" + el.Name.NamespaceName + ").");
            object obj = existing;
            if (obj == null)
            {
                try { obj = Activator.CreateInstance(type, true); }
                catch (TargetInvocationException ex) { throw Error(el, where, "Creating " + type.Name + " failed: " + ex.InnerException.Message, ex.InnerException); }
                catch (Exception ex) { throw Error(el, where, "Cannot create " + type.FullName + ": " + ex.Message, ex); }
            }
            else if (!type.IsInstanceOfType(obj)) throw Error(el, where, "The root " + type.Name + " does not match the component " + obj.GetType().Name + ".");

            var fe = obj as FrameworkElement;
            if (fe != null)
            {
                if (existing == null) fe.memberScope = ctx.Scope;
                if (ctx.TemplatedParent != null) fe.templatedParent = ctx.TemplatedParent;
            }

            var template = obj as FrameworkTemplate;
            if (template != null)
            {
                foreach (var a in el.Attributes()) SetAttribute(obj, a, el, ctx, where);
                template.Content = el.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains("."));
                template.Component = ctx.Component;
                template.Assembly = ctx.Assembly;
                return obj;
            }

            ctx.Building.Add(obj);
            try
            {
                foreach (var a in el.Attributes()) SetAttribute(obj, a, el, ctx, where);
                var content = new List<object>();
                var text = new StringBuilder();
                foreach (var node in el.Nodes())
                {
                    var ce = node as XElement;
                    if (ce != null)
                    {
                        if (ce.Name.LocalName.Contains(".")) SetPropertyElement(obj, ce, ctx, where);
                        else content.Add(Keyed(Build(ce, ctx, null, where)));
                    }
                    else if (node is XText) text.Append(((XText)node).Value);
                }
                if (content.Count > 0) SetContent(obj, type, content, el, ctx, where);
                else if (text.ToString().Trim().Length > 0) SetContentText(obj, type, text.ToString().Trim(), el, where);
            }
            finally { ctx.Building.RemoveAt(ctx.Building.Count - 1); }
            return obj;
        }

        sealed class KeyedItem { public object Key; public object Value; }

        static object Keyed(object o)
        {
            var st = o as Style;
            if (st != null && st.TargetType != null) return new KeyedItem { Key = st.TargetType, Value = o };
            return o;
        }

        static object Unkey(object o) { var k = o as KeyedItem; return k == null ? o : k.Value; }
        #endregion

        #region Attributes
        static void SetAttribute(object obj, XAttribute a, XElement el, Context ctx, string where)
        {
            if (a.IsNamespaceDeclaration) return;
            var ns = a.Name.Namespace;
            string name = a.Name.LocalName;
            if (ns == xx)
            {
                if (name == "Name") SetName(obj, a.Value, ctx);
                // x:Key is dropped here too. The platform keys resource dictionary entries by
                // x:Key, but in this stub only a Style with a TargetType gets a key (see Keyed).
                // Any other item added to a dictionary makes AddTo return false.
                return; // x:Class, x:FieldModifier
            }
            if (name.Contains("."))
            {
                SetAttached(obj, a, el, ctx, where);
                return;
            }
            var type = obj.GetType();
            var ev = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (ev != null) { HookEvent(obj, ev, a.Value, ctx, a, where); return; }
            if (name == "Name") SetName(obj, a.Value, ctx);
            if (obj is Setter && name == "Property") { ((Setter)obj).PropertyName = a.Value.Substring(a.Value.LastIndexOfAny(new[] { ':', '.' }) + 1); return; }
            var pi = FindProperty(type, name);
            if (pi == null)
            {
                var dp0 = obj is DependencyObject ? DependencyProperty.Find(type, name) : null;
                if (dp0 == null) throw Error(a, where, "Unknown attribute " + name + " on element " + type.Name + ".");
                SetMember(obj, dp0, null, dp0.PropertyType, a.Value, el, ctx, a, where);
                return;
            }
            var dp = obj is DependencyObject ? DependencyProperty.Find(type, name) : null;
            SetMember(obj, dp, pi, pi.PropertyType, a.Value, el, ctx, a, where);
        }

        static void SetName(object obj, string name, Context ctx)
        {
            ctx.Scope.Register(name, obj);
            var fe = obj as FrameworkElement;
            if (fe != null && fe.Name != name) fe.Name = name;
        }

        static void SetMember(object obj, DependencyProperty dp, PropertyInfo pi, Type type, string text, XElement el, Context ctx, XObject at, string where)
        {
            object value;
            try
            {
                if (text.StartsWith("{"))
                {
                    var me = MarkupExtension.Parse(text);
                    value = Evaluate(me, type, ctx, at, where);
                    var b = value as Binding;
                    if (b != null)
                    {
                        if (dp == null || !(obj is DependencyObject)) throw Error(at, where, "A binding can only be set on a dependency property.");
                        ctx.Bindings.Add(Tuple.Create((DependencyObject)obj, dp, b));
                        return;
                    }
                    if (value == null && me.Name == "StaticResource") return; // a theme resource the stand-in doesn't keep
                }
                else value = XamlConvert.FromString(text, type, el);
            }
            catch (XamlParseException) { throw; }
            catch (Exception ex) { throw Error(at, where, "Cannot set " + (pi != null ? pi.Name : dp.ToString()) + " to '" + text + "': " + ex.Message, ex); }
            Assign(obj, dp, pi, value, at, where);
        }

        static void Assign(object obj, DependencyProperty dp, PropertyInfo pi, object value, XObject at, string where)
        {
            try
            {
                if (pi != null && pi.CanWrite && pi.GetSetMethod(true) != null) pi.SetValue(obj, value, null);
                else if (dp != null) ((DependencyObject)obj).SetValue(dp, value);
                else if (pi != null && value != null && AddTo(pi.GetValue(obj, null), value)) { }
                else throw Error(at, where, "Property " + (pi != null ? pi.Name : "?") + " is read-only.");
            }
            catch (TargetInvocationException ex) { throw Error(at, where, "Setting " + (pi != null ? pi.Name : dp.ToString()) + " failed: " + ex.InnerException.Message, ex.InnerException); }
        }

        static void SetAttached(object obj, XAttribute a, XElement el, Context ctx, string where)
        {
            var parts = a.Name.LocalName.Split('.');
            var ns = a.Name.Namespace == XNamespace.None ? el.GetDefaultNamespace() : a.Name.Namespace;
            var owner = ResolveType(ns + parts[0], ctx.Assembly);
            if (owner == null) throw Error(a, where, "The type '" + parts[0] + "' was not found.");
            string member = parts[1];
            // The element's own property written with its type name (Grid.Background on a Grid).
            if (owner.IsInstanceOfType(obj))
            {
                var ownEvent = owner.GetEvent(member);
                if (ownEvent != null) { HookEvent(obj, ownEvent, a.Value, ctx, a, where); return; }
                var own = FindProperty(obj.GetType(), member);
                if (own != null) { SetMember(obj, obj is DependencyObject ? DependencyProperty.Find(obj.GetType(), member) : null, own, own.PropertyType, a.Value, el, ctx, a, where); return; }
            }
            var setter = owner.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "Set" + member && m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType.IsInstanceOfType(obj));
            var dp = DependencyProperty.Find(owner, member);
            if (setter == null && dp == null) throw Error(a, where, "Unknown attached property " + a.Name.LocalName + ".");
            var valueType = setter != null ? setter.GetParameters()[1].ParameterType : dp.PropertyType;
            string text = a.Value;
            object value;
            if (text.StartsWith("{"))
            {
                var me = MarkupExtension.Parse(text);
                value = Evaluate(me, valueType, ctx, a, where);
                var b = value as Binding;
                if (b != null)
                {
                    if (dp == null) throw Error(a, where, "A binding can only be set on a dependency property.");
                    ctx.Bindings.Add(Tuple.Create((DependencyObject)obj, dp, b));
                    return;
                }
                if (value == null && me.Name == "StaticResource") return;
            }
            else value = XamlConvert.FromString(text, valueType, el);
            try
            {
                if (setter != null) setter.Invoke(null, new[] { obj, value });
                else ((DependencyObject)obj).SetValue(dp, value);
            }
            catch (TargetInvocationException ex) { throw Error(a, where, "Setting " + a.Name.LocalName + " failed: " + ex.InnerException.Message, ex.InnerException); }
        }

        static void HookEvent(object obj, EventInfo ev, string handler, Context ctx, XObject at, string where)
        {
            if (ctx.Component == null) throw Error(at, where, "The event " + ev.Name + " needs a component (x:Class) to hold its handler " + handler + ".");
            Delegate d = null;
            for (var t = ctx.Component.GetType(); t != null && d == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => m.Name == handler))
                {
                    d = Delegate.CreateDelegate(ev.EventHandlerType, ctx.Component, m, false);
                    if (d != null) break;
                }
            if (d == null)
            {
                bool exists = ctx.Component.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Any(m => m.Name == handler);
                throw Error(at, where, exists
                    ? "The handler " + handler + " does not fit the event " + ev.Name + " (" + ev.EventHandlerType.Name + ")."
                    : "Failed to assign to property '" + ev.DeclaringType.FullName + "." + ev.Name + "': " + ctx.Component.GetType().Name + " has no method " + handler + ".");
            }
            ev.AddEventHandler(obj, d);
        }

        internal static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (pi != null && pi.GetIndexParameters().Length == 0) return pi;
            }
            return null;
        }
        #endregion

        #region Property elements and content
        static void SetPropertyElement(object obj, XElement pe, Context ctx, string where)
        {
            var parts = pe.Name.LocalName.Split('.');
            string member = parts[1];
            var pi = FindProperty(obj.GetType(), member);
            DependencyProperty dp = obj is DependencyObject ? DependencyProperty.Find(obj.GetType(), member) : null;
            if (pi == null && dp == null)
            {
                var owner = ResolveType(pe.Name.Namespace + parts[0], ctx.Assembly);
                dp = owner == null ? null : DependencyProperty.Find(owner, member);
                if (dp == null) throw Error(pe, where, "Unknown property element " + pe.Name.LocalName + ".");
            }
            var ptype = pi != null ? pi.PropertyType : dp.PropertyType;
            var children = pe.Elements().Select(c => Keyed(Build(c, ctx, null, where))).ToList();
            if (children.Count == 0)
            {
                var text = pe.Value.Trim();
                if (text.Length > 0) SetMember(obj, dp, pi, ptype, text, pe, ctx, pe, where);
                return;
            }
            if (children.Count == 1 && ptype.IsInstanceOfType(Unkey(children[0])) && (pi == null || pi.CanWrite || dp != null))
            {
                Assign(obj, dp, pi, Unkey(children[0]), pe, where);
                return;
            }
            var coll = pi != null ? pi.GetValue(obj, null) : ((DependencyObject)obj).GetValue(dp);
            if (coll == null) throw Error(pe, where, "The collection " + member + " is null.");
            foreach (var c in children)
                if (!AddTo(coll, c)) throw Error(pe, where, "Cannot add " + Unkey(c).GetType().Name + " to " + member + ".");
        }

        static void SetContent(object obj, Type type, List<object> content, XElement el, Context ctx, string where)
        {
            var cpa = type.GetCustomAttributes(typeof(ContentPropertyAttribute), true).OfType<ContentPropertyAttribute>().FirstOrDefault();
            if (cpa == null)
            {
                if (AddAll(obj, content)) return;
                throw Error(el, where, type.Name + " takes no content.");
            }
            var pi = FindProperty(type, cpa.Name);
            var dp = obj is DependencyObject ? DependencyProperty.Find(type, cpa.Name) : null;
            var ptype = pi != null ? pi.PropertyType : dp.PropertyType;
            if (content.Count == 1 && ptype.IsInstanceOfType(Unkey(content[0])) && pi != null && pi.CanWrite)
            {
                Assign(obj, dp, pi, Unkey(content[0]), el, where);
                return;
            }
            var coll = pi.GetValue(obj, null);
            if (coll == null || !AddAll(coll, content)) throw Error(el, where, "Cannot add the content of " + type.Name + ".");
        }

        static void SetContentText(object obj, Type type, string text, XElement el, string where)
        {
            var cpa = type.GetCustomAttributes(typeof(ContentPropertyAttribute), true).OfType<ContentPropertyAttribute>().FirstOrDefault();
            if (cpa == null) throw Error(el, where, type.Name + " takes no text.");
            var pi = FindProperty(type, cpa.Name);
            Assign(obj, null, pi, XamlConvert.FromString(text, pi.PropertyType, el), el, where);
        }

        static bool AddAll(object coll, List<object> items)
        {
            foreach (var i in items) if (!AddTo(coll, i)) return false;
            return true;
        }

        static bool AddTo(object coll, object item)
        {
            var k = item as KeyedItem;
            var dict = coll as IDictionary;
            if (dict != null)
            {
                if (k == null) return false;
                dict[k.Key] = k.Value;
                return true;
            }
            var value = Unkey(item);
            var list = coll as IList;
            if (list != null) { list.Add(value); return true; }
            var add = coll.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (add == null) return false;
            add.Invoke(coll, new[] { value });
            return true;
        }
        #endregion

        #region Markup extensions
        static object Evaluate(MarkupExtension me, Type target, Context ctx, XObject at, string where)
        {
            switch (me.Name)
            {
                case "Binding":
                    {
                        var b = new Binding(me.Positional);
                        foreach (var kv in me.Named)
                        {
                            switch (kv.Key)
                            {
                                case "Path": b.Path = new PropertyPath(kv.Value); break;
                                case "Mode": b.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), kv.Value, true); break;
                                case "ElementName": b.ElementName = kv.Value; break;
                                // The platform's Binding also accepts Source, RelativeSource,
                                // Converter, ConverterParameter and others. In this stub, every
                                // key besides Path, Mode and ElementName is rejected.
                                default: throw Error(at, where, "Unknown Binding property " + kv.Key + ".");
                            }
                        }
                        return b;
                    }
                case "TemplateBinding":
                    return new Binding(me.Positional) { Source = ctx.TemplatedParent };
                case "StaticResource":
                    {
                        var v = FindResource(me.Positional, ctx);
                        // An unknown key gives null, and the caller then leaves the property
                        // unset. The platform instead fails the load with a XamlParseException
                        // when a StaticResource key cannot be found.
                        if (v == null) return null;
                        return target == typeof(object) || target.IsInstanceOfType(v) ? v : XamlConvert.Coerce(v, target);
                    }
                // Extensions the platform supports beyond these three, such as {x:Null} or
                // {RelativeSource}, end here with an error. Their names reach this switch with any
                // prefix still attached, for example "x:Null".
                default: throw Error(at, where, "Unknown markup extension {" + me.Name + "}.");
            }
        }

        static object FindResource(string key, Context ctx)
        {
            if (key == null) return null;
            for (int i = ctx.Building.Count - 1; i >= 0; i--)
            {
                var o = ctx.Building[i];
                var fe = o as FrameworkElement;
                object v = null;
                if (fe != null) v = fe.Resources[key];
                else if (o is ResourceDictionary) v = ((ResourceDictionary)o)[key];
                if (v != null) return v;
            }
            var app = Application.Current;
            return app == null ? null : app.Resources[key];
        }

        internal sealed class MarkupExtension
        {
            public string Name;
            public string Positional;
            public readonly Dictionary<string, string> Named = new Dictionary<string, string>();

            /// <summary>"{Name positional, Key=Value}"</summary>
            public static MarkupExtension Parse(string s)
            {
                if (!s.EndsWith("}")) throw new FormatException("Unclosed markup extension: " + s);
                var me = new MarkupExtension();
                var body = s.Substring(1, s.Length - 2).Trim();
                int sp = body.IndexOf(' ');
                me.Name = sp < 0 ? body : body.Substring(0, sp);
                if (sp < 0) return me;
                // The body is split at every comma, with no regard to nested braces or quotes. The
                // platform's parser accepts a nested extension as a value, for example
                // Converter={StaticResource c}.
                foreach (var part in body.Substring(sp + 1).Split(','))
                {
                    int eq = part.IndexOf('=');
                    if (eq < 0) me.Positional = part.Trim();
                    else me.Named[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
                }
                return me;
            }
        }
        #endregion

        #region Types
        static readonly ConcurrentDictionary<string, Type> typeCache = new ConcurrentDictionary<string, Type>();

        internal static Type ResolveType(XName name, Assembly context)
        {
            string ns = name.NamespaceName;
            string key = ns + "|" + name.LocalName + "|" + (context == null ? "" : context.FullName);
            Type t;
            if (typeCache.TryGetValue(key, out t)) return t;
            t = Find(ns, name.LocalName, context);
            if (t != null) typeCache[key] = t;
            return t;
        }

        static Type Find(string ns, string localName, Assembly context)
        {
            if (ns == PresentationNs || ns.Length == 0)
            {
                foreach (var n in presentationNamespaces)
                {
                    var t = FindIn(n + "." + localName, null, context);
                    if (t != null) return t;
                }
                return null;
            }
            if (ns.StartsWith("clr-namespace:"))
            {
                var parts = ns.Substring(14).Split(';');
                string clr = parts[0].Trim();
                string asm = parts.Skip(1).Select(p => p.Trim()).Where(p => p.StartsWith("assembly=")).Select(p => p.Substring(9)).FirstOrDefault();
                return FindIn(clr + "." + localName, asm, context);
            }
            // Any other namespace URI gives no type in this stub. The platform also maps URIs
            // declared through XmlnsDefinitionAttribute to CLR namespaces.
            return null;
        }

        static Type FindIn(string fullName, string asmName, Assembly context)
        {
            if (!string.IsNullOrEmpty(asmName))
            {
                Assembly a = null;
                try { a = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == asmName) ?? Assembly.Load(new AssemblyName(asmName)); }
                catch (Exception) { }
                var t = a == null ? null : a.GetType(fullName);
                if (t != null) return t;
            }
            if (context != null)
            {
                var t = context.GetType(fullName);
                if (t != null) return t;
            }
            var own = typeof(XamlLoader).Assembly.GetType(fullName);
            if (own != null) return own;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type t = null;
                try { t = a.GetType(fullName); } catch (Exception) { }
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>"local:Type" or "Type" as written in an attribute (TargetType).</summary>
        internal static Type ResolveTypeName(string text, XElement el, Assembly context)
        {
            text = text.Trim();
            int c = text.IndexOf(':');
            XNamespace ns = c < 0 ? el.GetDefaultNamespace() : el.GetNamespaceOfPrefix(text.Substring(0, c));
            if (ns == null) ns = XNamespace.None;
            return ResolveType(ns + (c < 0 ? text : text.Substring(c + 1)), context);
        }
        #endregion
    }
}
