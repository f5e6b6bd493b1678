/*
 * Placement of content menu entries; Middle is first and so the default.
 */
namespace Sydenor.UI.ContentMenu
{
    public enum ContentMenuOrder
    {
        Middle,
        Top,
        Bottom
    }
}
