// Stand-in for Mono.Android's Android.Content.Res resources of the app: what the app build makes of the Android
// resource XML of each project. A project's Resource class (made by aapt from its Resources folder at build time)
// names each resource by its id; the project's assembly carries the XML itself as "res/<type>/<name>.xml". Colour
// lists are read from that XML; an id no Resource class names is Resources.NotFoundException, as on Android.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;

namespace Android.Content.Res
{
    public partial class Resources
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, int> states = new Dictionary<string, int>
        {
            { "state_focused", 16842908 }, { "state_enabled", 16842910 }, { "state_checked", 16842912 }, { "state_selected", 16842913 },
            { "state_pressed", 16842919 }
        };

        public string GetResourceName(int resid)
        {
            var entry = Find(resid);
            return entry.Item1.GetName().Name + ":" + entry.Item2 + "/" + entry.Item3;
        }

        public ColorStateList GetColorStateList(int id, Theme theme)
        {
            var entry = Find(id);
            if (entry.Item2 != "color")
                throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " is not a colour");
            using (var stream = entry.Item1.GetManifestResourceStream("res/color/" + entry.Item3 + ".xml"))
            {
                if (stream == null)
                    throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " has no file");
                var specs = new List<int[]>();
                var colors = new List<int>();
                foreach (var item in XDocument.Load(stream).Root.Elements("item"))
                {
                    var spec = new List<int>();
                    foreach (var attribute in item.Attributes())
                        if (attribute.Name.Namespace == android && states.TryGetValue(attribute.Name.LocalName, out int state))
                            spec.Add(attribute.Value == "true" ? state : -state);
                    specs.Add(spec.ToArray());
                    colors.Add(ParseColor((string)item.Attribute(android + "color")));
                }
                return new ColorStateList(specs.ToArray(), colors.ToArray());
            }
        }

        static int ParseColor(string color)
        {
            string hex = color.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(Array.ConvertAll(hex.ToCharArray(), c => new string(c, 2)));
            uint value = uint.Parse(hex, NumberStyles.HexNumber);
            return (int)(hex.Length == 6 ? 0xff000000 | value : value);
        }

        // The assembly, type and name of a resource, from the Resource classes of the loaded assemblies.
        static Tuple<Assembly, string, string> Find(int id)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (var type in types)
                {
                    if (type == null || type.Name != "Resource" || type.IsNested)
                        continue;
                    foreach (var nested in type.GetNestedTypes())
                        foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                            if (field.IsLiteral && field.FieldType == typeof(int) && (int)field.GetRawConstantValue() == id)
                                return Tuple.Create(assembly, nested.Name.ToLowerInvariant(), field.Name);
                }
            }
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public class Theme : Java.Lang.Object
        {
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    // Colours for the states of a view: the first item whose states all hold gives the colour.
    public class ColorStateList : Java.Lang.Object
    {
        readonly int[][] specs;
        readonly int[] colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            specs = states;
            this.colors = colors;
        }

        public int DefaultColor
        {
            get { return GetColorForState(new int[0], colors.Length > 0 ? colors[colors.Length - 1] : 0); }
        }

        public static ColorStateList ValueOf(Color color)
        {
            return new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
        }

        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < specs.Length; i++)
                if (Array.TrueForAll(specs[i], s => s > 0 ? Array.IndexOf(stateSet, s) >= 0 : Array.IndexOf(stateSet, -s) < 0))
                    return colors[i];
            return defaultColor;
        }
    }
}
