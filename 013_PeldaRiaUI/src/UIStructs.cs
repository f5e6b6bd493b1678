/*
 * Shared UI enums. ScreensController hides the screens beneath a Plain screen, and Normal is an
 * alias of Plain.
 */
namespace PeldaRia.UI
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum IconPosition
    {
        Left,
        Right
    }

    public enum ScreenStyle
    {
        Plain,
        Overlay,
        Normal = Plain
    }
}
