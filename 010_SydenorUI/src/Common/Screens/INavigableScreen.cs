/*
 * A screen that updates its own navigation when asked, taking no arguments.
 */
namespace Sydenor.UI.Common.Screens
{
    public interface INavigableScreen
    {
        void UpdateNavigation();
    }
}
