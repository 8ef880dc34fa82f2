// Stand-in for what the phone build generates from each .xaml file: InitializeComponent finds the
// embedded .xaml whose x:Class is the type and builds what it describes onto the instance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Xml.Linq;

namespace WindowsPhone
{
    internal static class Xaml
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static void Load(object root)
        {
            Assembly assembly = root.GetType().Assembly;
            foreach (string resource in assembly.GetManifestResourceNames())
            {
                XElement element = Read(assembly, resource);
                if ((string)element.Attribute(X + "Class") == root.GetType().FullName)
                {
                    Build(root, element, root);
                    return;
                }
            }
            throw new InvalidOperationException("No .xaml has x:Class " + root.GetType().FullName);
        }

        /// <summary>
        /// The x:Class of the embedded .xaml that is named by resource.
        /// </summary>
        internal static string Class(Assembly assembly, string resource)
        {
            return (string)Read(assembly, resource).Attribute(X + "Class");
        }

        private static XElement Read(Assembly assembly, string resource)
        {
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                return XElement.Load(stream);
            }
        }

        private static void Build(object target, XElement element, object root)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration || attribute.Name == X + "Class" || attribute.Name == X + "Key")
                    continue;
                string name = attribute.Name == X + "Name" ? "Name" : attribute.Name.LocalName;
                EventInfo handler = target.GetType().GetEvent(name);
                if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                else
                    Set(target, Property(target, name), attribute.Value, root);
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains("."))
                {
                    // A property element such as Application.Resources: a dictionary, a list or one value.
                    PropertyInfo property = Property(target, name.Substring(name.IndexOf('.') + 1));
                    object value = property.GetValue(target);
                    foreach (XElement item in child.Elements())
                    {
                        if (value is IDictionary)
                            ((IDictionary)value).Add((string)item.Attribute(X + "Key"), Create(item, root));
                        else if (value is IList)
                            ((IList)value).Add(Create(item, root));
                        else
                            property.SetValue(target, Create(item, root));
                    }
                }
                else if (target.GetType().GetProperty("Children") != null)
                    ((IList)Property(target, "Children").GetValue(target)).Add(Create(child, root));
                else
                    Property(target, "Content").SetValue(target, Create(child, root));
            }
        }

        private static object Create(XElement element, object root)
        {
            Type type = null;
            // Without a clr-namespace every element is looked for only in System.Windows.Controls
            // here, whereas the phone's XAML namespace also covers others such as
            // System.Windows.Media, so an element like SolidColorBrush is unknown to this builder.
            string space = element.Name.NamespaceName.StartsWith("clr-namespace:")
                ? element.Name.NamespaceName.Substring(14).Split(';')[0] : "System.Windows.Controls";
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                type = type ?? assembly.GetType(space + "." + element.Name.LocalName);
            if (type == null)
                throw new InvalidOperationException("Unknown element " + element.Name);
            if (type == typeof(string))
                return element.Value;
            object value = Activator.CreateInstance(type);
            Build(value, element, root);
            return value;
        }

        private static PropertyInfo Property(object target, string name)
        {
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property == null)
                throw new InvalidOperationException("Unknown attribute " + name + " on " + target.GetType().Name);
            return property;
        }

        private static object Resource(string text)
        {
            // StaticResource is looked up only in the application's resources here; the phone also
            // searches the element's own resources and those of its ancestors first.
            return Application.Current.Resources[text.Substring(16, text.Length - 17)];
        }

        private static void Set(object target, PropertyInfo property, string text, object root)
        {
            // Plain values go through Convert.ChangeType here rather than the type converters the
            // phone uses, so text such as a Thickness of "10,5" or a brush name cannot be set.
            if (text.StartsWith("{StaticResource "))
                property.SetValue(target, Resource(text));
            else if (text.StartsWith("{Binding"))
                Bind((FrameworkElement)target, property, text, (FrameworkElement)root);
            else if (property.PropertyType.IsEnum)
                property.SetValue(target, Enum.Parse(property.PropertyType, text));
            else if (property.PropertyType == typeof(object))
                property.SetValue(target, text);
            else
                property.SetValue(target, Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// {Binding Path, Source=..., Converter=..., ConverterParameter=..., Mode=TwoWay}
        /// </summary>
        private static void Bind(FrameworkElement target, PropertyInfo property, string text, FrameworkElement root)
        {
            Dictionary<string, string> parts = new Dictionary<string, string>();
            foreach (string part in text.Substring(8, text.Length - 9).Split(','))
            {
                string[] pair = part.Trim().Split('=', 2);
                parts[pair.Length == 1 ? "Path" : pair[0]] = pair[pair.Length - 1];
            }
            IValueConverter converter = parts.ContainsKey("Converter") ? (IValueConverter)Resource(parts["Converter"]) : null;
            parts.TryGetValue("ConverterParameter", out string parameter);
            Action<object> apply = source =>
            {
                // The path is taken as one property name, so a dotted path is not followed as the
                // phone would follow it.
                PropertyInfo path = source.GetType().GetProperty(parts["Path"]);
                object value = path.GetValue(source);
                property.SetValue(target, converter == null ? value : converter.Convert(value, property.PropertyType, parameter, CultureInfo.CurrentCulture));
                if (parts.TryGetValue("Mode", out string mode) && mode == "TwoWay")
                    target.TwoWay[property.Name] = back => path.SetValue(source,
                        converter == null ? back : converter.ConvertBack(back, path.PropertyType, parameter, CultureInfo.CurrentCulture));
            };
            // A binding with Source is applied once, when the element is built; here a later
            // change to the source never reaches the target, whereas the phone follows
            // property-change notifications.
            if (parts.ContainsKey("Source"))
                apply(Resource(parts["Source"]));
            else
                root.Bindings.Add(apply);
        }
    }
}
