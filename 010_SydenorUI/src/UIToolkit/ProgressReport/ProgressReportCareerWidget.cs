/*
 * Shows career progress in a progress report: the experience value, a level bar and the badge of
 * the next level. Set hides the widget when there is no current level. At the last level it shows
 * the current level in the badge, a max-level label, a full bar and a playing fire animation.
 * Otherwise it computes the bar widths and the remaining experience from the thresholds of the
 * current and next levels.
 */
using System;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public class ProgressReportCareerWidget : UitkTemplateScript
    {
        private readonly Label experienceValueLabel;
        private readonly Label remainingXpLabel;
        private readonly VisualElement levelProgressBarActive;
        private readonly VisualElement levelProgressBarPrevious;
        private readonly LevelBadge nextLevelBadge;
        private readonly LottieImage maxLevelFire;

        public ProgressReportCareerWidget(VisualElement root)
            : base(root)
        {
            maxLevelFire = root.AssertQ<LottieImage>("MaxLevelFire");
            experienceValueLabel = root.AssertQ("Experience").AssertQ<Label>("Value");
            remainingXpLabel = root.AssertQ<Label>("RemainingXp");
            var levelProgressBar = root.AssertQ("LevelProgressBar");
            levelProgressBarActive = levelProgressBar.AssertQ("Active");
            // Previous is queried inside Active, so its percentage width is a share of the filled
            // part rather than of the whole bar.
            levelProgressBarPrevious = levelProgressBarActive.AssertQ("Previous");
            nextLevelBadge = root.AssertQ<LevelBadge>("NextLevelBadge");
            SetDisplay(false);
        }

        public void Set(ProgressReportCareerViewModel career)
        {
            if (career?.CurrentLevel == null)
            {
                SetDisplay(false);
                return;
            }

            SetDisplay(true);

            // Experience gained is shown with a plus sign when present; otherwise the overall
            // total is shown without a sign.
            experienceValueLabel.text = career.ExperienceGained != null
                ? string.Format("+{0:N0}", career.ExperienceGained) // "+1,234"
                : career.ExperienceOverall.ToString("N0");

            if (career.IsInLastLevel)
            {
                nextLevelBadge.SetLevel(career.CurrentLevel); // Max level shown in the next level badge
                remainingXpLabel.text = I18n.Get("ProgressReportCareerMaxLevelLabel");
                SetProgress(1, 1);
                SetMaxLevelFire(true);
                return;
            }

            SetMaxLevelFire(false);
            nextLevelBadge.SetLevel(career.NextLevel);
            // Example: current level at 1,000 XP, next level at 2,000, overall 1,600 and 400
            // gained. This gives 600 into the level out of a 1,000 span, 200 from before the ride
            // and 400 remaining. The bar fills to 60%, and its previous part covers 200 / 600 =
            // 33% of that fill.
            var levelExperience = career.ExperienceOverall - career.CurrentLevel.Experience;
            var nextLevelExperience = career.NextLevel.Experience - career.CurrentLevel.Experience;
            // Floored at zero, so a gain larger than the progress within this level cannot give a
            // negative width.
            var previousExperience = Math.Max(0, levelExperience - (career.ExperienceGained ?? 0));
            var restExp = career.NextLevel.Experience - career.ExperienceOverall;
            remainingXpLabel.text = I18n.Get("PauseScreenRemainingExperience", restExp.ToString("N0"));
            SetProgress(
                (float)levelExperience / nextLevelExperience,
                levelExperience > 0 ? (float)previousExperience / levelExperience : 1);
        }

        private void SetMaxLevelFire(bool show)
        {
            // The animation is stopped when hidden rather than left playing.
            maxLevelFire.SetDisplay(show);

            if (show)
            {
                maxLevelFire.Play();
                return;
            }

            maxLevelFire.Stop();
        }

        private void SetProgress(float progress, float previousShare)
        {
            levelProgressBarActive.style.width = Length.Percent(progress * 100);
            levelProgressBarPrevious.style.width = Length.Percent(previousShare * 100);
        }
    }
}
