// Stand-in for Unity.VectorGraphics.SVGParser (the engine's SVG importer package): reads the root <svg>
// element's viewport (viewBox, else width and height) into an empty scene; the drawing itself is not
// parsed, since nothing is drawn.
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace Unity.VectorGraphics
{
    public static class SVGParser
    {
        public struct SceneInfo
        {
            public Scene Scene;
            public Rect SceneViewport;
        }

        public static SceneInfo ImportSVG(TextReader textReader, ViewportOptions viewportOptions)
        {
            var root = XDocument.Load(textReader).Root;
            return new SceneInfo
            {
                Scene = new Scene { Root = new SceneNode() },
                SceneViewport = ReadViewport(root)
            };
        }

        private static Rect ReadViewport(XElement svg)
        {
            var viewBox = (string)svg?.Attribute("viewBox");
            if (viewBox != null)
            {
                var parts = viewBox.Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 4)
                {
                    return new Rect(Number(parts[0]), Number(parts[1]), Number(parts[2]), Number(parts[3]));
                }
            }
            return new Rect(0, 0, Number((string)svg?.Attribute("width")), Number((string)svg?.Attribute("height")));
        }

        // A length such as "24", "24px" or "12.5"; anything unreadable counts as 0.
        private static float Number(string text)
        {
            if (text == null)
            {
                return 0f;
            }
            text = text.Trim();
            if (text.EndsWith("px"))
            {
                text = text.Substring(0, text.Length - 2);
            }
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0f;
        }
    }
}
