/*
 * Button size choices; Plain is first, so it is the default value.
 */
namespace Sydenor.UI.Common.Factories
{
    public enum ButtonSize
    {
        Plain,
        Large,
        Small
    }
}
