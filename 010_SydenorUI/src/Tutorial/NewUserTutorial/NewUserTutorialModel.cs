/*
 * Immutable description of one tutorial stage: the tutorial to show, the screen it requires, and
 * an optional navigate-to screen that defaults to TutorialScreenType.None.
 */
namespace Sydenor.UI.Tutorial.NewUserTutorial
{
	public class NewUserTutorialModel
	{
		public NewUserTutorialType TutorialType { get; }
		public TutorialScreenType RequiredScreenType { get; }
		public TutorialScreenType NavigateToScreenType { get; }

		public NewUserTutorialModel(
			NewUserTutorialType tutorialType,
			TutorialScreenType requiredScreenType,
			TutorialScreenType navigateToScreenType = TutorialScreenType.None)
		{
			TutorialType = tutorialType;
			RequiredScreenType = requiredScreenType;
			NavigateToScreenType = navigateToScreenType;
		}
	}
}
