namespace Sydenor.Backend.Challenge.Content
{
  using ContentProvider;

  /**
   * <summary>
   * Represents a navigation address that will lead the application to show a challenge details screen, showing a map, description and other metrics.
   * </summary>
   */
  public class ChallengeDetailScreenAddress: BaseScreenAddress
  {
    /**
     * <summary>
     * The key used to specify the challenge id query parameter in the address query string.
     * </summary>
     */
    public const string ChallengeIdParamName = "challenge-id";
        
    /**
     * <summary>
     * The challenge/route id that the screen should use to show the correct information for.
     * </summary>
     */
    public string ChallengeId { get; }

    /// <summary>
    /// The challenge id becomes the only address parameter and is also kept as a property.
    /// </summary>
    public ChallengeDetailScreenAddress(string challengeId): base(
      ScreenType.ChallengeDetailScreen,
      AddressParameters.Builder().Add(ChallengeIdParamName, challengeId).Build()
    ) {
      ChallengeId = challengeId;
    }

    /**
     * <summary>
     * Represents a generic {@link ChallengeDetailScreenAddress}
     * </summary>
     */
    public static readonly BaseScreenAddress Any = new BasicScreenAddress(ScreenType.ChallengeDetailScreen);
  }
}
