/*
 * Copies a rider's identity fields once at construction, then accumulates how long the fly-by has
 * lasted and refreshes only the career level on each update.
 */
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Training.Route
{
	public class FlyByRiderInfo
	{
		public string FirebaseUid { get; }

		public string Username { get; }

		public string AvatarUrl { get; }

		public int CareerLevelIndex { get; private set; }

		public string CountryCode { get; }

		public string Team { get; }

		public UserGender Gender { get; }

		public double FlyByTimeInSeconds { get; private set; }

		public FlyByRiderInfo(IRider rider)
		{
			FirebaseUid = rider.FirebaseUid;
			Username = rider.Username;
			AvatarUrl = rider.AvatarUrl;
			CareerLevelIndex = rider.CareerLevelIndex;
			CountryCode = rider.CountryCode;
			Team = rider.Team;
			Gender = rider.Gender;
			FlyByTimeInSeconds = 0;
		}

		public void Update(double deltaTime, int levelIndex)
		{
			// Time adds up from 0 across calls; e.g. three 0.5 s updates give 1.5 s.
			FlyByTimeInSeconds += deltaTime;
			CareerLevelIndex = levelIndex;
		}
	}
}
