/*
 * Switch dimensions derived from a width and an inset: the handle is half the width, and the
 * height adds the inset above and below the handle. Small gives a handle of 20 and a height of 24,
 * Medium 40 and 48, Large 56 and 64.
 */
namespace Sydenor.UI.Common.Styles
{
    public class SwitchStyle
    {
        public float Width { get; }
        public float Height { get; }
        public float HandleInset { get; }
        public float HandleSize  { get; }

        public SwitchStyle(float width, float handleInset)
        {
            Width = width;
            HandleSize = width * .5f;
            HandleInset = handleInset;
            Height = HandleSize + 2 * handleInset; 
        }
    }
    
    public static class SwitchStyles
    {
        public static SwitchStyle Small = new SwitchStyle(40, 2);
        public static SwitchStyle Medium = new SwitchStyle(80, 4);
        public static SwitchStyle Large = new SwitchStyle(112, 4);
    }
}
