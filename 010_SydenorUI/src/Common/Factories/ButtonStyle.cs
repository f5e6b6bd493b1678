/*
 * Button shape choices; Plain, the zero value, is the default.
 */
namespace Sydenor.UI.Common.Factories
{
    public enum ButtonStyle
    {
        Plain,
        Round,
    }
}
