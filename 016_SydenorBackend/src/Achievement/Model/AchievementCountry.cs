/*
 * Immutable pair of a country code and whether the user visited it.
 */
namespace Sydenor.Backend.Achievement.Model
{
	public class AchievementCountry
	{
		public string Code { get; }
		public bool VisitedByTheUser { get; }

		public AchievementCountry(string code, bool visitedByTheUser)
		{
			this.Code = code;
			this.VisitedByTheUser = visitedByTheUser;
		}
	}
}
