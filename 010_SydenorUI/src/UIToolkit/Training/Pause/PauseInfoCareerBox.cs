/*
 * Fills the career panel of a pause screen: experience earned, the next level's badge, a progress
 * bar and the experience still needed. Set is the only entry point, and an invalid career snapshot
 * hides the whole panel.
 */
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Pause
{
    public class PauseInfoCareerBox : UitkTemplateScript
    {
        private readonly Label xpGained;
        private readonly Label xpRemaining;
        private readonly ProgressBar xpProgress;
        private readonly LevelBadge nextLevelBadge;

        public PauseInfoCareerBox(VisualElement root) : base(root)
        {
            xpGained = root.AssertQ("ExperienceGained").AssertQ<Label>("Value");
            xpRemaining = root.AssertQ<Label>("RemainingXp");
            xpProgress = root.AssertQ<ProgressBar>("LevelProgressBar");
            nextLevelBadge = root.AssertQ<LevelBadge>("NextLevelBadge");
        }

        public void Set(int experienceGained, TrainingPausedStatsCareerViewModel careerSnapshot)
        {
            // This is written before the validity check, so the gained value is updated even when
            // the panel is then hidden.
            xpGained.text = $"+{experienceGained:0}";

            if (careerSnapshot.Invalid)
            {
                SetDisplay(false);
                return;
            }

            SetDisplay(true);

            // At the top level there is no next level, so the badge repeats the current level and
            // the bar is full.
            if (careerSnapshot.IsInLastLevel)
            {
                nextLevelBadge.SetLevel(careerSnapshot.CurrentLevel);
                xpProgress.value = 1;
                xpRemaining.text = I18n.Get("PauseScreenYouAreLegendLabel");
            }
            else
            {
                nextLevelBadge.SetLevel(careerSnapshot.NextLevel);

                // Progress counts only within the current level. With the current level at 1000
                // XP, the next at 1500 and 1200 overall, the bar shows 200 / 500 = 0.4 and 300 XP
                // remain.
                double xpInCurrentLevel = careerSnapshot.ExperienceOverall - careerSnapshot.CurrentLevel.Experience;
                double xpNecessaryToNextLevel = careerSnapshot.NextLevel.Experience - careerSnapshot.CurrentLevel.Experience;
                var progressPercentage = xpInCurrentLevel / xpNecessaryToNextLevel;
                var remainingXpToNextLevel = careerSnapshot.NextLevel.Experience - careerSnapshot.ExperienceOverall;

                xpRemaining.text = I18n.Get("PauseScreenRemainingExperience", remainingXpToNextLevel);
                xpProgress.SetValueWithoutNotify((float)progressPercentage);
            }
        }
    }
}
