// Stand-in for UnityEngine.UI.ColorBlock (the engine's UI module): the tints of a selectable's
// states.
namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color disabledColor { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f)
        };

        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        public Color pressedColor { get; set; }

        public Color selectedColor { get; set; }

        public float colorMultiplier { get; set; }

        public float fadeDuration { get; set; }
    }
}
