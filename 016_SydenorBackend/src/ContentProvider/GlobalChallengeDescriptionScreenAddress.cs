/*
 * Parameterless screen address for the global challenge description view.
 */
namespace Sydenor.Backend.ContentProvider;

public class GlobalChallengeDescriptionScreenAddress : BaseScreenAddress
{
	public GlobalChallengeDescriptionScreenAddress() : base(ScreenType.GlobalChallengeDescriptionView, AddressParameters.Empty)
	{
	}
}
