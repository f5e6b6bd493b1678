/*
 * Immutable message that carries the data of one completed career achievement.
 */
namespace Sydenor.Backend.Achievement {
	public class CareerAchievementCompletedMessage {
		public CareerAchievementData Achievement { get; }

		public CareerAchievementCompletedMessage(CareerAchievementData achievement) {
			Achievement = achievement;
		}
	}
}
