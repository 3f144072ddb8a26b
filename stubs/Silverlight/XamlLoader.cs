// Stand-in for the Silverlight runtime: reads a XAML file into the objects it names (the part of
// Application.LoadComponent that builds the element tree).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] RuntimeNamespaces =
            { "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media", "System.Windows" };

        public static void Load(object component, Stream xaml)
        {
            XElement root = XDocument.Load(xaml).Root;
            Dictionary<string, object> names = new Dictionary<string, object>();
            if (component is FrameworkElement)
                ((FrameworkElement)component).NameScope = names;
            Fill(component, root, names);
        }

        private static void Fill(object target, XElement element, Dictionary<string, object> names)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                    continue;
                if (attribute.Name.NamespaceName == XamlNamespace)
                {
                    if (attribute.Name.LocalName == "Name")
                    {
                        // A repeated x:Name replaces the earlier entry, so FindName returns the
                        // later element; Silverlight's parser rejects a duplicate name in one
                        // scope.
                        names[attribute.Value] = target;
                        if (target is FrameworkElement)
                            ((FrameworkElement)target).Name = attribute.Value;
                    }
                    continue;
                }
                SetAttribute(target, attribute.Name.LocalName, attribute.Value);
            }

            foreach (XElement child in element.Elements())
            {
                string local = child.Name.LocalName;
                int dot = local.IndexOf('.');
                if (dot > 0)
                {
                    // Property element such as Canvas.RenderTransform or Grid.RowDefinitions.
                    PropertyInfo property = target.GetType().GetProperty(local.Substring(dot + 1));
                    // An unknown property element is skipped along with its children, where
                    // Silverlight's parser throws a XamlParseException.
                    if (property == null)
                        continue;
                    object value = property.GetValue(target);
                    foreach (XElement inner in child.Elements())
                    {
                        object created = Create(inner, names);
                        if (value is IList)
                            ((IList)value).Add(created);
                        else
                            property.SetValue(target, created);
                    }
                }
                else
                {
                    AddContent(target, Create(child, names));
                }
            }
        }

        private static object Create(XElement element, Dictionary<string, object> names)
        {
            object created = Activator.CreateInstance(ResolveType(element.Name));
            Fill(created, element, names);
            return created;
        }

        private static Type ResolveType(XName name)
        {
            string ns = name.NamespaceName;
            if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string clrName = ns.Substring("clr-namespace:".Length).Split(';')[0] + "." + name.LocalName;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type found = assembly.GetType(clrName);
                    if (found != null)
                        return found;
                }
                throw new InvalidOperationException("Unknown XAML type " + clrName);
            }
            foreach (string runtimeNamespace in RuntimeNamespaces)
            {
                Type found = typeof(XamlLoader).Assembly.GetType(runtimeNamespace + "." + name.LocalName);
                if (found != null)
                    return found;
            }
            throw new InvalidOperationException("Unknown XAML type " + name.LocalName);
        }

        private static void AddContent(object target, object child)
        {
            if (target is Panel)
                ((Panel)target).Children.Add((UIElement)child);
            else if (target is Border)
                ((Border)target).Child = (UIElement)child;
            else if (target is ItemsControl)
                ((ItemsControl)target).Items.Add(child);
            else if (target is TransformGroup)
                ((TransformGroup)target).Children.Add((Transform)child);
            else if (target is ContentControl)
                ((ContentControl)target).Content = child;
            else if (target is UserControl)
                ((UserControl)target).Content = (UIElement)child;
        }

        private static void SetAttribute(object target, string name, string text)
        {
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                // Attached property such as Canvas.Left or Grid.Row.
                Type owner = ResolveType(XName.Get(name.Substring(0, dot), ""));
                FieldInfo field = owner.GetField(name.Substring(dot + 1) + "Property", BindingFlags.Public | BindingFlags.Static);
                DependencyProperty dp = (DependencyProperty)field.GetValue(null);
                ((DependencyObject)target).SetValue(dp, Convert(text, dp.PropertyType));
                return;
            }
            // Events are hooked by the generated InitializeComponent; attributes with no property
            // here (FontSize, Header, alignments) only affect drawing.
            if (target.GetType().GetEvent(name) != null)
                return;
            PropertyInfo property = target.GetType().GetProperty(name);
            // Silverlight's parser throws a XamlParseException for an attribute that names no
            // member; this loader drops it without error.
            if (property == null || !property.CanWrite)
                return;
            property.SetValue(target, Convert(text, property.PropertyType));
        }

        /// <summary>
        /// Markup extensions in braces are not expanded here. A string property gets the braces as
        /// literal text and a number property throws FormatException, whereas Silverlight resolves
        /// them.
        /// </summary>
        private static object Convert(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type == typeof(double))
                return double.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(int))
                return int.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(bool))
                return bool.Parse(text);
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(Brush))
                return new SolidColorBrush(ParseColor(text));
            if (type == typeof(Cursor))
                return typeof(Cursors).GetField(text).GetValue(null);
            if (type == typeof(Thickness))
            {
                double[] parts = text.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                if (parts.Length == 1)
                    return new Thickness(parts[0]);
                if (parts.Length == 2)
                    return new Thickness(parts[0], parts[1], parts[0], parts[1]);
                return new Thickness(parts[0], parts[1], parts[2], parts[3]);
            }
            throw new InvalidOperationException("No XAML conversion to " + type.Name);
        }

        private static Color ParseColor(string text)
        {
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                // Every digit counts toward the value. A six-digit colour such as #FF0000 parses
                // to 0x00FF0000 and gets alpha 0, a transparent red, whereas Silverlight reads six
                // digits as an opaque colour.
                uint argb = uint.Parse(text.Substring(1), NumberStyles.HexNumber);
                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            return (Color)typeof(Colors).GetProperty(text).GetValue(null);
        }
    }
}
