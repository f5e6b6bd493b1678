/*
 * Drives a club challenge progress bar. UpdateProgress passes the completed and total counts to
 * the nested label and sets the bar's value and range. It also toggles the "preparation" and
 * "entered" classes on the root and picks the marker caption. Only in the preparation phase does
 * it place a marker at the minimum-routes threshold, as a percentage of total. A geometry-change
 * callback then re-centers that marker once layout has resolved its width.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class ClubChallengeProgressBar : UitkTemplateScript
    {
        private readonly ClubChallengeProgressLabel progressLabel;
        private readonly ProgressBar progressBar;
        private readonly VisualElement marker;
        private readonly Label markerLabel;

        public ClubChallengeProgressBar(VisualElement root) : base(root)
        {
            // The "ProgressLabel" child gets its own script, which owns the completed and total
            // text.
            progressLabel = new ClubChallengeProgressLabel(root.AssertQ("ProgressLabel"));
            marker = root.AssertQ("Marker");
            markerLabel = root.AssertQ<Label>("MarkerLabel");
            progressBar = root.AssertQ<ProgressBar>("ProgressBar");
            // Registered once here. It runs again whenever the marker's layout changes, for
            // example after SetMarkerPosition moves it or its caption changes width.
            marker.RegisterCallback<GeometryChangedEvent>(OnMarkerGeometryChanged);
        }

        private void OnMarkerGeometryChanged(GeometryChangedEvent evt)
        {
            // The marker's left position is already set (by SetMarkerPosition) before its width is known,
            // which anchors the left edge at the target X. Subtracting half the width shifts it left so
            // the marker is centered on the threshold mark instead of starting there.
            var width = marker.resolvedStyle.width;
            marker.style.translate = new Translate(new Length(-width / 2, LengthUnit.Pixel), Length.Percent(0));
        }

        public void UpdateProgress(int completed, int total, ClubChallengePhase challengePhase, int minLockedRoutes)
        {
            var isPreparationPhase = challengePhase == ClubChallengePhase.Preparation;

            progressLabel.UpdateProgress(completed.ToString(), GetTotalText(total, challengePhase), isPreparationPhase);
            progressBar.value = completed;
            progressBar.highValue = total;

            Root.EnableInClassList("preparation", isPreparationPhase);
            // "entered" needs both the preparation phase and enough completed routes. Outside
            // preparation, both classes are removed.
            Root.EnableInClassList("entered", isPreparationPhase && completed >= minLockedRoutes);

            // Example: completed 3 with minLockedRoutes 5 shows the condition text with 5.
            // Completed 5 or more, or any non-preparation phase, shows the achieved text.
            if (isPreparationPhase && completed < minLockedRoutes)
            {
                markerLabel.text = I18n.Get("ClubChallengeEnteringCondition", minLockedRoutes);
            }
            else
            {
                markerLabel.text = I18n.Get("ClubChallengeEnteringConditionAchieved");
            }

            // Outside preparation the marker keeps whatever left position it had from the last
            // preparation update.
            if (isPreparationPhase)
            {
                SetMarkerPosition(minLockedRoutes, total);
            }
        }

        private void SetMarkerPosition(int minLockedRoutes, int total)
        {
            // Guards the division below. A total of zero or less puts the marker at the left edge.
            if (total <= 0)
            {
                marker.style.left = Length.Percent(0);
                return;
            }

            // Example: minLockedRoutes 3 of total 12 gives 25%. The result is not clamped, so a
            // threshold above total lands past 100%.
            var percentage = minLockedRoutes / (float)total * 100;
            marker.style.left = Length.Percent(percentage);
        }

        /// <summary>
        /// The same total is formatted into a different localized string depending on phase.
        /// </summary>
        private string GetTotalText(int total, ClubChallengePhase challengePhase)
        {
            return challengePhase == ClubChallengePhase.Preparation
                ? I18n.Get("ClubChallengeLockedRoutes", total)
                : I18n.Get("ClubChallengeFinishedRoutes", total);
        }
    }
}
