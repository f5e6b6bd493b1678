/*
 * Input field size choices, with Plain as the zero default.
 */
namespace Sydenor.UI.Common.Factories
{
    public enum InputFieldSize
    {
        Plain,
        Small,
        Large
    }
}
