/*
 * Animates the experience gained in a session as one bar fill for each level crossed, with a
 * running gained-XP counter and a confetti burst whenever a level fills up. Set turns the career
 * data into a list of LevelFill steps and shows the first one. PlayProgressAsync then plays the
 * steps in order, swapping the level badge between them and splitting one overall fill time across
 * them. The remaining-XP label stays hidden until all fills are done.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using R = Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public class ProgressReportAnimatedCareerStage : ProgressReportAnimatedStageWidget
    {
        private const string FadeHiddenClass = "progress-report-animated__fade--hidden";

        private const int LevelUpMs = 500;
        private const int FadeMs = 500;

        private readonly Label experienceGainedValueLabel;
        private readonly Label remainingXpLabel;
        private readonly ProgressReportAnimatedBar levelProgressBar;
        private readonly LevelBadge nextLevelBadge;
        private readonly LottieImage confetti;

        private readonly List<LevelFill> fills = new();

        public ProgressReportAnimatedCareerStage(VisualElement root) : base(root)
        {
            experienceGainedValueLabel = root.AssertQ("ExperienceGained").AssertQ<Label>("Value");
            remainingXpLabel = root.AssertQ<Label>("RemainingXp");
            levelProgressBar = new ProgressReportAnimatedBar(root.AssertQ("ProgressBar"));
            nextLevelBadge = root.AssertQ<LevelBadge>("NextLevelBadge");
            confetti = root.AssertQ<LottieImage>("Confetti");
            // The confetti stays hidden until a burst and hides itself again when its animation
            // stops.
            confetti.SetVisible(false);
            confetti.OnAnimationStop += () => confetti.SetVisible(false);
        }

        public void Set(ProgressReportCareerViewModel career)
        {
            // A missing gain counts as zero, so the starting experience equals the overall
            // experience.
            var experienceGained = career.ExperienceGained ?? 0;
            var experienceBefore = career.ExperienceOverall - experienceGained;
            SetFills(career, experienceBefore);
            // This requires at least one fill, which means LevelsReached must hold a level
            // followed by another level or by NextLevel.
            ShowFill(fills[0]);
            SetGainShown(fills[0], 0f);
            remainingXpLabel.SetDisplay(!career.IsInLastLevel);
            if (!career.IsInLastLevel)
            {
                var remaining = career.NextLevel!.Experience - career.ExperienceOverall;
                remainingXpLabel.text = R.Get("PauseScreenRemainingExperience", remaining.ToString("N0"));
            }
            // The label is added in its faded state and is only revealed at the end of
            // PlayProgressAsync.
            remainingXpLabel.AddToClassList(FadeHiddenClass);
        }

        protected override async Task PlayProgressAsync(CancellationToken token)
        {
            var totalGain = 0f;
            foreach (var fill in fills)
                totalGain += fill.Gain;
            // One duration is computed for the summed gain and then shared out by each fill's
            // share. For example, two fills of 0.2 each give 840 ms in total, so each takes 420
            // ms.
            var totalFillMs = ProgressReportAnimatedBar.FillMsFor(totalGain);

            for (var i = 0; i < fills.Count; i++)
            {
                if (i > 0)
                {
                    // Before each later level, there is a pause, then the badge and bar switch to
                    // that level's range.
                    await Delay(LevelUpMs, token);
                    ShowFill(fills[i]);
                }

                var fill = fills[i];
                var fillMs = totalGain > 0f ? Mathf.RoundToInt(totalFillMs * fill.Gain / totalGain) : 0;
                await Tween(fillMs, t => SetGainShown(fill, t), token);
                // A burst happens only when a fill reaches the end of its level and the bar has a
                // layout to place it on.
                if (fill.ProgressTo >= 1f && levelProgressBar.Fill.IsLayouted())
                {
                    confetti.SetVisible(true);
                    PlayBurstAt(confetti, levelProgressBar.Fill);
                }
            }

            remainingXpLabel.RemoveFromClassList(FadeHiddenClass);
            await Delay(FadeMs, token);
        }

        /// <summary>
        /// Builds one fill for each pair of consecutive reached levels, with the last level paired
        /// with NextLevel; when there is no following level the loop stops. Example: levels at 0
        /// and 1000, next 2500, before 800, overall 1300. The first fill goes from 0.8 to 1.0 with
        /// the counter at 0→200, and the second goes from 0 to 0.2 with the counter at 200→500.
        /// </summary>
        private void SetFills(ProgressReportCareerViewModel career, int experienceBefore)
        {
            fills.Clear();
            var levels = career.LevelsReached;
            for (var i = 0; i < levels.Count; i++)
            {
                var from = levels[i];
                var to = i + 1 < levels.Count ? levels[i + 1] : career.NextLevel;
                if (to == null)
                    break;
                // At least 1, so two levels with equal thresholds do not divide by zero.
                var levelExperience = Math.Max(1, to.Experience - from.Experience);
                var progressFrom = Math.Clamp(experienceBefore, from.Experience, to.Experience);
                var reached = Math.Min(career.ExperienceOverall, to.Experience);
                // For the step into the final level, the counter ends at the full overall
                // experience instead of the capped threshold. With the final level at 5000 and
                // overall 5400, the bar stops at full but the counter shows gains up to 5400.
                var progressTo = (career.IsInLastLevel && i + 2 == levels.Count ? career.ExperienceOverall : reached) -
                                 experienceBefore;
                fills.Add(new LevelFill(to, (float)(progressFrom - from.Experience) / levelExperience,
                    (float)(reached - from.Experience) / levelExperience, progressFrom - experienceBefore, progressTo));
            }
        }

        private void ShowFill(LevelFill fill)
        {
            nextLevelBadge.SetLevel(fill.NextLevel);
            levelProgressBar.Set(fill.ProgressFrom, fill.ProgressTo);
        }

        private void SetGainShown(LevelFill fill, float t)
        {
            levelProgressBar.SetGainShown(t);
            // The counter is interpolated in absolute XP and rounded, so it climbs continuously
            // across the level fills.
            var shown = Mathf.RoundToInt(Mathf.Lerp(fill.GainedFrom, fill.GainedTo, t));
            experienceGainedValueLabel.text = $"+{shown:N0}";
        }

        private class LevelFill
        {
            public LevelFill(CareerLevelViewModel nextLevel, float progressFrom, float progressTo, int gainedFrom,
                int gainedTo)
            {
                NextLevel = nextLevel;
                // ProgressFrom is clamped to at most ProgressTo, so Gain is never negative.
                ProgressTo = Mathf.Clamp01(progressTo);
                ProgressFrom = Mathf.Clamp(progressFrom, 0f, ProgressTo);
                GainedFrom = gainedFrom;
                GainedTo = gainedTo;
            }

            public CareerLevelViewModel NextLevel { get; }
            public float ProgressFrom { get; }
            public float ProgressTo { get; }
            public float Gain => ProgressTo - ProgressFrom;
            public int GainedFrom { get; }
            public int GainedTo { get; }
        }
    }
}
