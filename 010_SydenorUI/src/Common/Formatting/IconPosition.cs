/*
 * Two icon placements, left or top; Left is the default value.
 */
namespace Sydenor.UI.Common.Formatting
{
    public enum IconPosition
    {
        Left,
        Top
    }
}
