// Stand-in for the Silverlight runtime's XAML loading, for what the app's pages use: elements,
// attributes converted to their property's type, attached properties, event handlers of the
// page, property elements and content.
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows {
    internal static class Xaml {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        // The XAML at "/Name.xaml" among the assembly's resources.
        internal static XElement Read(Assembly assembly, Uri uri) {
            using (var stream = assembly.GetManifestResourceStream(uri.OriginalString.TrimStart('/'))) return XElement.Load(stream);
        }

        internal static void Load(FrameworkElement root, Uri uri) {
            Fill(root, Read(root.GetType().Assembly, uri), root);
        }

        // The default namespace holds the stand-in's System.Windows types; a prefix names a clr-namespace.
        private static Type TypeOf(XName name) {
            var clr = name.NamespaceName.Split(';')[0].Split(':');
            if (clr[0] != "clr-namespace") return typeof(Xaml).Assembly.GetTypes().First(t => t.Name == name.LocalName && t.Namespace?.StartsWith("System.Windows") == true);
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clr[1] + "." + name.LocalName)).First(t => t != null);
        }

        private static object Create(XElement element, FrameworkElement root) {
            var value = Activator.CreateInstance(TypeOf(element.Name));
            Fill(value, element, root);
            return value;
        }

        private static void Fill(object target, XElement element, FrameworkElement root) {
            var type = target.GetType();
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != X + "Class")) {
                var name = attribute.Name.LocalName.Split('.');
                if (attribute.Name == X + "Name") {
                    root.Names[attribute.Value] = target;
                } else if (name.Length == 2) {
                    var owner = attribute.Name.Namespace == XNamespace.None ? element.GetDefaultNamespace() : attribute.Name.Namespace;
                    var set = TypeOf(owner + name[0]).GetMethod("Set" + name[1]);
                    set.Invoke(null, new[] { target, Convert(attribute.Value, set.GetParameters()[1].ParameterType) });
                } else if (type.GetProperty(name[0]) is PropertyInfo property) {
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                } else {
                    var handler = type.GetEvent(name[0]);
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                }
            }
            // Only child elements are read, so text written inside an element is skipped, whereas
            // Silverlight's XAML takes it as content, such as a TextBlock's text.
            foreach (var child in element.Elements()) {
                var name = child.Name.LocalName.Split('.');
                if (name.Length == 2) Add(target, type.GetProperty(name[1]), child.Elements().Select(e => Create(e, root)).ToList());
                else Add(target, type.GetProperty("Children") ?? type.GetProperty("Content") ?? type.GetProperty("Buttons"), new[] { Create(child, root) });
            }
        }

        // A list property is filled, any other is set.
        private static void Add(object target, PropertyInfo property, IList<object> values) {
            if (property.GetValue(target) is IList list) foreach (var value in values) list.Add(value);
            else property.SetValue(target, values.Single());
        }

        private static object Convert(string text, Type type) {
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }
}
