/*
 * Addresses the long-term challenge detail screen, adding the challenge id parameter only when an
 * id is given.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.LongTermChallenge.Content
{
	public class LongTermChallengeDetailScreenAddress : BaseScreenAddress
	{
		public new static readonly IScreenAddress Any = new BasicScreenAddress(ScreenType.LongTermChallengeDetailScreen);

		public const string LongTermChallengeIdParamName = "long-term-challenge-id";
		
		/// <summary>
		/// With a null challengeId the address carries AddressParameters.Empty instead of an id
		/// parameter.
		/// </summary>
		public LongTermChallengeDetailScreenAddress(string challengeId = null) : base(ScreenType.LongTermChallengeDetailScreen, challengeId != null ? AddressParameters.Builder()
			.Add(LongTermChallengeIdParamName, challengeId)
			.Build() : AddressParameters.Empty)
		{
		}
    }
}
