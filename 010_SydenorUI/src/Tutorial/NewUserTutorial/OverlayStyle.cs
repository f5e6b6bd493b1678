/*
 * Tutorial overlay styles: full, focused, gradient or outro.
 */
namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public enum OverlayStyle
    {
        Full,
        Focused,
        Gradient,
        Outro
    }
}
