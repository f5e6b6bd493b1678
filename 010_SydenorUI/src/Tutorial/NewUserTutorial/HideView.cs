/*
 * Tutorial elements named for hiding: the title, the description and two buttons.
 */
namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public enum HideView
    {
        Title,
        Description,
        NextButton,
        FakeButton
    }
}
