/*
 * Holds the career state shown in a progress report: the levels reached, the next level and the
 * experience totals. The current level and the last-level flag are derived from these rather than
 * stored.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;

namespace Sydenor.Backend.ProgressReport.Model
{
    public class ProgressReportCareerViewModel
    {
        public IReadOnlyList<CareerLevelViewModel> LevelsReached { get; }
        /// <summary>
        /// Null when no level has been reached; otherwise the last entry of LevelsReached is taken
        /// as the current level.
        /// </summary>
        public CareerLevelViewModel CurrentLevel => LevelsReached.LastOrDefault();

        public CareerLevelViewModel NextLevel { get; }
        public int ExperienceOverall { get; }
        public int? ExperienceGained { get; }
        public bool IsInLastLevel => NextLevel == null;

        public ProgressReportCareerViewModel(
            IReadOnlyList<CareerLevelViewModel> levelsReached,
            CareerLevelViewModel nextLevel,
            int experienceOverall,
            int? experienceGained = null)
        {
            LevelsReached = levelsReached;
            NextLevel = nextLevel;
            ExperienceOverall = experienceOverall;
            ExperienceGained = experienceGained;
        }
    }
}
