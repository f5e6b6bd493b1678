/*
 * Adds no members to the base tutorial step; only its type sets it apart.
 */
namespace Sydenor.UI.UIToolkit.DashboardTutorial
{
    public class DashboardTutorialMessageStep : DashboardTutorialStep
    {
    }
}
