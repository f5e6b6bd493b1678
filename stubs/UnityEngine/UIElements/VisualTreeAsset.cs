// Stand-in for UnityEngine.UIElements.VisualTreeAsset (the engine's UI Toolkit): a UXML asset; cloning it gives a tree of
// elements. No .uxml file is imported, so an asset clones into an empty template container, unless it was made with the
// stand-in's own entry FromUxml (for the start and tests), which reads the elements of a UXML text: each tag names an element
// type (UnityEngine.UIElements or a type marked [UxmlElement]), with its name, class, text, tooltip, binding-path, focusable,
// picking-mode and [UxmlAttribute] attributes, and of its inline style the display, the width and (min-)height (px or %) and the
// transition (property, duration and delay lists). A <Template name src> names another UXML file, its src resolved under
// ViewsFolder (the program's "Views" folder) and read once; an <Instance template> clones that file into a TemplateContainer
// whose templateSource is its asset. An attribute of an asset type (a list's item template) names such a file too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public class VisualTreeAsset : ScriptableObject
    {
        private XElement uxmlRoot;

        // The folder under which a template's src is resolved.
        public static readonly string ViewsFolder = Path.Combine(AppContext.BaseDirectory, "Views");

        private static readonly Dictionary<string, VisualTreeAsset> templateFiles = new Dictionary<string, VisualTreeAsset>();

        // The stand-in's entry: an asset whose clones hold the elements of the UXML text.
        public static VisualTreeAsset FromUxml(string uxml, string name = null)
        {
            var asset = new VisualTreeAsset { uxmlRoot = XElement.Parse(uxml) };
            if (name != null)
                asset.name = name;
            return asset;
        }

        // The asset of a <Template> that this asset declares by name.
        private VisualTreeAsset Template(string templateName)
        {
            var declaration = uxmlRoot.Elements().FirstOrDefault(e => e.Name.LocalName == "Template" && (string)e.Attribute("name") == templateName)
                ?? throw new InvalidOperationException($"UXML {name} has no template {templateName}.");
            return FromFile((string)declaration.Attribute("src"));
        }

        // The asset of a UXML file under ViewsFolder, read once.
        private static VisualTreeAsset FromFile(string src)
        {
            string path = Path.GetFullPath(Path.Combine(ViewsFolder, src));
            lock (templateFiles)
            {
                if (!templateFiles.TryGetValue(path, out var asset))
                    templateFiles[path] = asset = FromUxml(File.ReadAllText(path), Path.GetFileNameWithoutExtension(path));
                return asset;
            }
        }

        public TemplateContainer Instantiate() => CloneTree();

        public TemplateContainer CloneTree()
        {
            var container = new TemplateContainer(name) { templateSource = this };
            CloneTree(container);
            return container;
        }

        // Adds the asset's elements to target (none, for an asset with no content).
        public void CloneTree(VisualElement target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            target.visualTreeAssetSource = this;
            if (uxmlRoot == null)
                return;
            foreach (var child in uxmlRoot.Elements())
            {
                var element = Create(child);
                if (element != null)
                    target.Add(element);
            }
        }

        private VisualElement Create(XElement node)
        {
            VisualElement element;
            if (node.Name.LocalName == "Instance")
            {
                string templateName = (string)node.Attribute("template");
                var source = Template(templateName);
                element = new TemplateContainer(templateName) { templateSource = source };
                source.CloneTree(element);
                foreach (var attribute in node.Attributes().Where(a => a.Name.LocalName != "template"))
                    Apply(element, attribute.Name.LocalName, attribute.Value);
                return element;
            }
            var type = FindType(node.Name.LocalName);
            if (type == null)
                return null;
            element = (VisualElement)Activator.CreateInstance(type);
            foreach (var attribute in node.Attributes())
                Apply(element, attribute.Name.LocalName, attribute.Value);
            foreach (var child in node.Elements())
            {
                var childElement = Create(child);
                if (childElement != null)
                    element.Add(childElement);
            }
            return element;
        }

        private static void Apply(VisualElement element, string attribute, string value)
        {
            switch (attribute)
            {
                case "name":
                    element.name = value;
                    return;
                case "class":
                    foreach (var c in value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        element.AddToClassList(c);
                    return;
                case "tooltip":
                    element.tooltip = value;
                    return;
                case "focusable":
                    element.focusable = bool.Parse(value);
                    return;
                case "picking-mode":
                    element.pickingMode = (PickingMode)Enum.Parse(typeof(PickingMode), value, true);
                    return;
                case "style":
                    foreach (var declaration in value.Split(';').Select(d => d.Split(':')).Where(d => d.Length == 2))
                        ApplyStyle(element, declaration[0].Trim(), declaration[1].Split(',').Select(v => v.Trim()).ToList());
                    return;
                case "binding-path" when element is BindableElement bindable:
                    bindable.bindingPath = value;
                    return;
            }
            var property = FindProperty(element.GetType(), attribute);
            if (property != null && property.CanWrite)
                property.SetValue(element, Convert(value, property.PropertyType));
        }

        private static void ApplyStyle(VisualElement element, string property, List<string> values)
        {
            switch (property)
            {
                case "display":
                    element.style.display = values[0] == "none" ? DisplayStyle.None : DisplayStyle.Flex;
                    return;
                case "width":
                    element.style.width = Length(values[0]);
                    return;
                case "height":
                    element.style.height = Length(values[0]);
                    return;
                case "min-height":
                    element.style.minHeight = Length(values[0]);
                    return;
                case "transition-property":
                    element.style.transitionProperty = values.Select(v => new StylePropertyName(v)).ToList();
                    return;
                case "transition-duration":
                    element.style.transitionDuration = values.Select(Time).ToList();
                    return;
                case "transition-delay":
                    element.style.transitionDelay = values.Select(Time).ToList();
                    return;
            }
        }

        // A USS length: "120px" or "50%".
        private static Length Length(string value) => value.EndsWith("%")
            ? new Length(float.Parse(value.TrimEnd('%'), CultureInfo.InvariantCulture), LengthUnit.Percent)
            : new Length(float.Parse(value.Replace("px", string.Empty), CultureInfo.InvariantCulture));

        // A USS time: "0.5s" or "500ms".
        private static TimeValue Time(string value) => value.EndsWith("ms")
            ? new TimeValue(float.Parse(value.Substring(0, value.Length - 2), CultureInfo.InvariantCulture), TimeUnit.Millisecond)
            : new TimeValue(float.Parse(value.TrimEnd('s'), CultureInfo.InvariantCulture));

        // A property named by the attribute: its [UxmlAttribute] name, or the attribute in kebab case ("max-value" for
        // maxValue or MaxValue).
        private static PropertyInfo FindProperty(Type type, string attribute)
        {
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var marked = properties.FirstOrDefault(p => p.GetCustomAttribute<UxmlAttributeAttribute>()?.name == attribute);
            if (marked != null)
                return marked;
            string plain = attribute.Replace("-", string.Empty);
            return properties.FirstOrDefault(p => string.Equals(p.Name, plain, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
        }

        private static object Convert(string value, Type type)
        {
            if (type == typeof(string))
                return value;
            if (type == typeof(VisualTreeAsset))
                return FromFile(value);
            if (type.IsEnum)
                return Enum.Parse(type, value.Replace("-", string.Empty), true);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        private static Type FindType(string tag)
        {
            lock (types)
            {
                if (types.TryGetValue(tag, out var known))
                    return known;
                Type found = null;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] candidates;
                    try
                    {
                        candidates = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        candidates = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (var t in candidates)
                    {
                        if (!typeof(VisualElement).IsAssignableFrom(t) || t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null)
                            continue;
                        var uxmlName = t.GetCustomAttribute<UxmlElementAttribute>()?.name;
                        bool engine = t.Namespace == typeof(VisualElement).Namespace && t.IsPublic;
                        if (uxmlName == tag || ((engine || t.GetCustomAttribute<UxmlElementAttribute>() != null) && t.Name == tag))
                        {
                            found = t;
                            if (engine)
                                break;
                        }
                    }
                    if (found != null && found.Namespace == typeof(VisualElement).Namespace)
                        break;
                }
                types[tag] = found;
                return found;
            }
        }
    }
}
