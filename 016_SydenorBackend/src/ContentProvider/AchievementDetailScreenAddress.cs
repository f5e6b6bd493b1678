/*
 * Addresses the achievement detail screen for one achievement. Its id is kept as a property and as
 * the achievement-id parameter.
 */
namespace Sydenor.Backend.ContentProvider
{
  public class AchievementDetailScreenAddress : BaseScreenAddress
  {
    public const string AchievementIdParamName = "achievement-id";
    public string AchievementId { get; }

    /// <summary>
    /// Any is a plain BasicScreenAddress for the same screen, built without an id.
    /// </summary>
    public static readonly BaseScreenAddress Any = new BasicScreenAddress(
      ScreenType.AchievementDetailScreen
    );

    public AchievementDetailScreenAddress(string achievementId) : base(
      ScreenType.AchievementDetailScreen,
      AddressParameters.Builder().Add(AchievementIdParamName, achievementId).Build()
    )
    {
      AchievementId = achievementId;
    }
  }
}
