/*
 * Eight pointer placements: four sides and four corners.
 */
namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public enum PointerLocation
    {
        Left,
        Right,
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
