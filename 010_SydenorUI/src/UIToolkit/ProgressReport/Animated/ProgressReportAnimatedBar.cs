/*
 * Animates a progress bar from a previous value to a new one, with the old part drawn as a nested
 * fill inside the growing one. Set fixes both ends and resets the display, then SetGainShown is
 * called with a fraction to draw intermediate states.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public class ProgressReportAnimatedBar : UitkTemplateScript
    {
        private const int FullFillMs = 2100;
        private const int MinFillMs = 800;

        private readonly VisualElement active;
        private readonly VisualElement previous;

        private float previousProgress;
        private float progress;

        public VisualElement Fill => active;
        public float Gain => progress - previousProgress;
        public int FillMs => FillMsFor(Gain);

        /// <summary>
        /// No gain means no animation. Otherwise the time scales with the gain but never drops
        /// below the minimum: a gain of 0.6 takes 1260 ms, and a gain of 0.25 takes 800 ms instead
        /// of 525.
        /// </summary>
        public static int FillMsFor(float gain)
        {
            return gain <= 0 ? 0 : Mathf.Max(MinFillMs, Mathf.RoundToInt(FullFillMs * Mathf.Clamp01(gain)));
        }

        public ProgressReportAnimatedBar(VisualElement root) : base(root)
        {
            active = root.AssertQ("Active");
            previous = active.AssertQ("Previous");
        }

        public void Set(float previousProgress, float progress)
        {
            this.progress = Mathf.Clamp01(progress);
            // Clamping the previous value to at most the new one keeps Gain from going negative.
            this.previousProgress = Mathf.Clamp(previousProgress, 0f, this.progress);
            SetGainShown(0f);
        }

        public void SetGainShown(float t)
        {
            var shown = Mathf.Lerp(previousProgress, progress, t);
            active.style.width = Length.Percent(shown * 100f);
            // The previous fill sits inside the active one, so its percentage is relative to the
            // shown width. With previous 0.3, progress 0.8 and t 0.5, shown is 0.55 and previous
            // is about 54.5 % of it, which is 30 % of the whole bar. At zero width it falls back
            // to 100 % to avoid dividing by zero.
            previous.style.width = Length.Percent(shown > 0f ? previousProgress / shown * 100f : 100f);
        }
    }
}
