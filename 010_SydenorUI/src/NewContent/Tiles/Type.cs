/*
 * Tile kinds Weight and Aero; inside this namespace the name shadows System.Type.
 */
namespace Sydenor.UI.NewContent.Tiles
{
    public enum Type
    {
        Weight,
        Aero
    }
}
