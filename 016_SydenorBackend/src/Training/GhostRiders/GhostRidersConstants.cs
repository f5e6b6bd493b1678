using Sydenor.Backend.User;
using System.Collections.Generic;

namespace Sydenor.Backend.Training.GhostRiders
{
	public static class GhostRidersConstants
	{
		/// <summary>
		/// Maps gender to a preset id. Genders that are not listed have no entry.
		/// </summary>
		public static readonly Dictionary<UserGender, string> Presets = new Dictionary<UserGender, string>
		{
			{ UserGender.Male, "11" },	// male (Default for Men)
			{ UserGender.Female, "12" },	// female (Default for Women)
		};
	}
}
