/*
 * Shows one all-time personal record, pops its icon, then hands off to the achievements stage by
 * sliding the record's elements onto a matching achievement item. PlayIntoAsync drives the whole
 * sequence: reveal, progress, hold, then the morph. MorphAsync writes inline translate and scale
 * styles on this stage's elements, and ResetMorph clears them again, so the two must run as a pair
 * before the stage can be shown again.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public class ProgressReportAnimatedAllTimeRecordStage : ProgressReportAnimatedStageWidget
    {
        private const string IconPoppedClass = "progress-report-animated__record-icon--popped";

        private const int CelebrationMs = 1400;
        private const int ConfettiLeadInMs = 600;

        private const int MorphMs = 900;
        private const int MorphedItemRevealMs = 500;

        private readonly LottieImage confetti;
        private readonly VisualElement icon;
        private readonly Image image;
        private readonly Label periodLabel;
        private readonly Label titleLabel;
        private readonly Label valueLabel;

        public ProgressReportAnimatedAllTimeRecordStage(VisualElement root) : base(root)
        {
            confetti = root.AssertQ<LottieImage>("Confetti");
            icon = root.AssertQ("Icon");
            image = icon.AssertQ<Image>("Image");
            periodLabel = root.AssertQ<Label>("Period");
            titleLabel = root.AssertQ<Label>("Title");
            valueLabel = root.AssertQ<Label>("Value");
        }

        /// <summary>
        /// Fills the icon, title and value from the record; the value is formatted in the stage's
        /// unit system.
        /// </summary>
        public void Set(PersonalRecordItem record)
        {
            image.vectorImage = Resources.Load<VectorImage>(PersonalRecordsHelper.GetIconPath(record.Type));
            titleLabel.text = record.RootName;
            valueLabel.text = PersonalRecordsHelper.FormatQuantity(record.Value, record.Type, UnitSystem);
        }

        /// <summary>
        /// Confetti starts with the reveal rather than with the icon pop, so it is already playing
        /// when the pop happens.
        /// </summary>
        protected override void OnRevealStarted()
        {
            confetti.Play();
        }

        protected override async Task PlayProgressAsync(CancellationToken token)
        {
            await Delay(Mathf.Max(0, 0), token);
            // The popped class carries the icon's celebratory look, and the following delay gives
            // it time to be seen before the stage moves on.
            icon.AddToClassList(IconPoppedClass);
            await Delay(CelebrationMs, token);
        }

        public async Task PlayIntoAsync(ProgressReportAnimatedAchievementsStage achievements, CancellationToken token)
        {
            await RevealAsync(token);
            await PlayProgressAsync(token);
            await HoldAsync(token);
            // The achievements stage supplies the item to morph into; the returned target's icon
            // must have a layout before its world bounds mean anything.
            var target = await achievements.ShowForMorphAsync(token);
            // Without a layout the morph is skipped and the target simply appears.
            if (target.Icon.IsLayouted())
                await MorphAsync(target, token);
            target.Reveal();
            await Delay(MorphedItemRevealMs, token);
            // The stage is hidden before its styles are reset, so its elements are never seen
            // jumping back to their resting places.
            HideAtOnce();
            ResetMorph();
            await achievements.PlayAfterMorphAsync(token);
        }

        /// <summary>
        /// Offsets and the scale ratio are measured once, before the tween. For example, a 96-wide
        /// icon moving onto a 48-wide target gets scale 0.5, and at eased progress 0.5 it is drawn
        /// at 0.75.
        /// </summary>
        private Task MorphAsync(ProgressReportAnimatedAchievementItem target, CancellationToken token)
        {
            var parts = new[]
            {
                (icon, target.Icon), ((VisualElement)periodLabel, target.Period), ((VisualElement)titleLabel, target.Title),
                ((VisualElement)valueLabel, target.Value)
            };
            var offsets = new Vector2[parts.Length];
            for (var i = 0; i < parts.Length; i++)
                offsets[i] = GetOffset(parts[i].Item1, parts[i].Item2);
            var scale = target.Icon.worldBound.width / icon.worldBound.width;
            // A zero transition duration makes each per-frame scale take effect at once instead of
            // being animated by a USS transition.
            icon.style.transitionDuration = new List<TimeValue> { new(0f) };
            return Tween(MorphMs, t =>
            {
                // SmoothStep eases the motion so it starts and ends slowly.
                var s = Mathf.SmoothStep(0f, 1f, t);
                for (var i = 0; i < parts.Length; i++)
                    parts[i].Item1.style.translate = new Translate(offsets[i].x * s, offsets[i].y * s);
                icon.style.scale = new Scale(Vector2.one * Mathf.Lerp(1f, scale, s));
            }, token);
        }

        /// <summary>
        /// Both centres are converted into the moving element's parent space, so the difference is
        /// a translate that element can use directly. For example, centres (100,200) and (40,500)
        /// give (-60,300).
        /// </summary>
        private static Vector2 GetOffset(VisualElement from, VisualElement to)
        {
            return from.parent.WorldToLocal(to.worldBound.center) - from.parent.WorldToLocal(from.worldBound.center);
        }

        private void ResetMorph()
        {
            // Setting StyleKeyword.Null removes the inline values so the stylesheet values apply
            // again.
            foreach (var element in new VisualElement[] { icon, periodLabel, titleLabel, valueLabel })
                element.style.translate = StyleKeyword.Null;
            icon.style.scale = StyleKeyword.Null;
            icon.style.transitionDuration = StyleKeyword.Null;
        }
    }
}
