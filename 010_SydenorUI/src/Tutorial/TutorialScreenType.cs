/*
 * Screens a tutorial can belong to; None is the default.
 */
namespace Sydenor.UI.Tutorial
{
    public enum TutorialScreenType
    {
        None,
        Home,
        Routes,
        Events,
        Social,
        Workouts,
        Challenges,
        NewContent,
        UserProfile,
        UserMenu
    }
}
