// Stand-in for Silverlight's XAML parser: builds real objects from a .xaml document by reflection (headless).
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    internal sealed class XamlLoader
    {
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] DefaultNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media", "System.Windows.Media.Animation" };
        /// <summary>
        /// The content property is the first of these names the type has, not one picked through a
        /// content-property attribute as in Silverlight, so a type with both Children and Content
        /// gets its child elements in Children.
        /// </summary>
        static readonly string[] ContentProperties = { "Children", "Content", "GradientStops", "Figures", "Segments", "Text" };
        const BindingFlags Static = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        readonly object component;
        readonly NameScope scope;

        XamlLoader(object component, NameScope scope)
        {
            this.component = component;
            this.scope = scope;
        }

        // Fills an existing component (the x:Class instance) from the root element, in a namescope of its own.
        internal static void Load(object component, XElement root)
        {
            var d = component as DependencyObject;
            var scope = new NameScope(d);
            if (d != null)
                d.Scope = scope;
            new XamlLoader(component, scope).Fill(component, root);
        }

        object Create(XElement e)
        {
            object obj = Activator.CreateInstance(ResolveType(e.Name));
            var d = obj as DependencyObject;
            if (d != null && d.Scope == null)
                d.Scope = scope;
            var template = obj as DataTemplate;
            if (template == null)
                Fill(obj, e);
            else
            {
                XElement content = e.Elements().Single();
                template.Build = () =>
                {
                    var root = (DependencyObject)Activator.CreateInstance(ResolveType(content.Name));
                    root.Scope = new NameScope(root);
                    new XamlLoader(component, root.Scope).Fill(root, content);
                    return root;
                };
            }
            return obj;
        }

        void Fill(object obj, XElement e)
        {
            foreach (var a in e.Attributes())
            {
                string name = a.Name.LocalName;
                var ev = obj.GetType().GetEvent(name);
                if (a.IsNamespaceDeclaration || a.Name == X + "Class" || a.Name == X + "Key")
                    continue;
                if (a.Name == X + "Name" || a.Name == "Name")
                    Register(obj, a.Value);
                else if (name.Contains('.'))
                    SetAttached(ResolveType((a.Name.Namespace == XNamespace.None ? e.GetDefaultNamespace() : a.Name.Namespace) + name.Split('.')[0]), name.Split('.')[1], obj, Markup(a.Value));
                else if (ev != null)
                {
                    var method = component.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, component, method));
                }
                else
                    SetMember(obj, name, Markup(a.Value));
            }
            foreach (var node in e.Nodes())
            {
                var child = node as XElement;
                if (child == null)
                {
                    if (node is XText && ((XText)node).Value.Trim() != "")
                        SetMember(obj, ContentProperty(obj).Name, ((XText)node).Value.Trim());
                }
                else if (!child.Name.LocalName.Contains('.'))
                    AddContent(obj, child);
                else
                {
                    string[] parts = child.Name.LocalName.Split('.');
                    Type owner = ResolveType(child.Name.Namespace + parts[0]);
                    if (!owner.IsInstanceOfType(obj))
                        SetAttached(owner, parts[1], obj, child.HasElements ? Create(child.Elements().Single()) : child.Value.Trim());
                    else if (!child.HasElements)
                        SetMember(obj, parts[1], child.Value.Trim());
                    else
                        foreach (var item in child.Elements())
                            Assign(obj, FindProperty(obj.GetType(), parts[1]), item);
                }
            }
        }

        void AddContent(object obj, XElement child)
        {
            if (obj is ResourceDictionary)
                ((ResourceDictionary)obj).Add(Key(child), Create(child));
            else if (obj is IList)
                ((IList)obj).Add(Create(child));
            else
                Assign(obj, ContentProperty(obj), child);
        }

        // Sets a property to an element's object, or adds the object to the collection the property holds.
        void Assign(object obj, PropertyInfo property, XElement child)
        {
            if (property == null)
                throw new InvalidOperationException("XAML: no property for <" + child.Name.LocalName + "> in " + obj.GetType());
            object value = Create(child);
            if (property.GetSetMethod() != null && property.PropertyType.IsInstanceOfType(value))
                property.SetValue(obj, value, null);
            else if (property.GetValue(obj, null) is ResourceDictionary)
                ((ResourceDictionary)property.GetValue(obj, null)).Add(Key(child), value);
            else
                ((IList)property.GetValue(obj, null)).Add(value);
        }

        static string Key(XElement e)
        {
            return (string)e.Attribute(X + "Key") ?? (string)e.Attribute(X + "Name");
        }

        static PropertyInfo ContentProperty(object obj)
        {
            return ContentProperties.Select(n => FindProperty(obj.GetType(), n)).FirstOrDefault(p => p != null);
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                    return property;
            }
            return null;
        }

        void Register(object obj, string name)
        {
            scope.Register(name, obj);
            if (obj is DependencyObject)
                ((DependencyObject)obj).SetValue(FrameworkElement.NameProperty, name);
        }

        // {Binding Path} or {Binding Path=Path}; "{}" escapes a literal brace.
        static object Markup(string text)
        {
            if (text.StartsWith("{}"))
                return text.Substring(2);
            if (!text.StartsWith("{"))
                return text;
            string[] parts = text.Trim('{', '}').Split(new[] { ' ', '=' }, StringSplitOptions.RemoveEmptyEntries);
            // Only {Binding X} and {Binding Path=X} get through; StaticResource, TemplateBinding,
            // x:Null or a Binding with Mode, Converter or any other setting throws
            // NotSupportedException here, though Silverlight's parser accepts them.
            if (parts[0] != "Binding" || parts.Length != 2 && (parts.Length != 3 || parts[1] != "Path"))
                throw new NotSupportedException("XAML markup extension " + text);
            return new Binding { Path = new PropertyPath(parts[parts.Length - 1]) };
        }

        static void SetMember(object obj, string name, object value)
        {
            var property = FindProperty(obj.GetType(), name);
            if (property != null && property.GetSetMethod() != null && !(value is Binding))
                property.SetValue(obj, Convert(value, property.PropertyType), null);
            else
                SetDependencyProperty(obj, obj.GetType().GetField(name + "Property", Static), value, name);
        }

        // Owner.Prop="v": through Owner.SetProp(obj, v) when it exists, else through Owner.PropProperty.
        static void SetAttached(Type owner, string name, object obj, object value)
        {
            var setter = owner.GetMethod("Set" + name, Static);
            if (setter != null && !(value is Binding))
                setter.Invoke(null, new[] { obj, Convert(value, setter.GetParameters()[1].ParameterType) });
            else
                SetDependencyProperty(obj, owner.GetField(name + "Property", Static), value, owner.Name + "." + name);
        }

        static void SetDependencyProperty(object obj, FieldInfo field, object value, string name)
        {
            var dp = field == null ? null : field.GetValue(null) as DependencyProperty;
            if (dp == null || !(obj is DependencyObject))
                throw new InvalidOperationException("XAML: unknown property " + name + " on " + obj.GetType());
            if (value is Binding)
                ((FrameworkElement)obj).SetBinding(dp, (Binding)value);
            else
                ((DependencyObject)obj).SetValue(dp, Convert(value, dp.PropertyType));
        }

        static object Convert(object value, Type type)
        {
            return value is string ? XamlValues.Convert((string)value, type) : value;
        }

        Type ResolveType(XName name)
        {
            string ns = name.NamespaceName;
            Type type = null;
            if (ns == Presentation)
                type = DefaultNamespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + name.LocalName)).FirstOrDefault(t => t != null);
            else if (ns.StartsWith("clr-namespace:"))
            {
                string[] parts = ns.Substring(14).Split(';');
                string assembly = parts.Skip(1).Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("assembly="));
                type = (assembly == null ? component.GetType().Assembly : Assembly.Load(assembly.Substring(9))).GetType(parts[0] + "." + name.LocalName);
            }
            if (type == null)
                throw new InvalidOperationException("XAML: unknown type " + name);
            return type;
        }
    }
}
