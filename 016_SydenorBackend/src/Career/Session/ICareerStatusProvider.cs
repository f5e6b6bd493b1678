/*
 * Reads career status. The level getters also return the level index through an out parameter, and
 * the achievements getter takes an optional filter, which may be null.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Career.CareerInfo;
using Sydenor.Backend.Career.Levels;

namespace Sydenor.Backend.Career.Session
{
	public interface ICareerStatusProvider
	{
		CareerInfoData GetCareerInfo();

		CareerLevelData GetCurrentLevel(out int currentLevelIndex);

		CareerLevelData GetNextLevel(out int nextLevelIndex);

		List<CareerAchievementData> GetCareerAchievements(Func<CareerAchievementData, bool> filter = null);

		CareerMainLevelData GetCurrentMainLevel(out int currentMainLevelIndex);
	}
}
