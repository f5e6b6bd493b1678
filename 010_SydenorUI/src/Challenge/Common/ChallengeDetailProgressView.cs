/*
 * Fills the detail-page progress widget for a challenge. It picks one of three label layouts, then
 * passes the challenge to a detail progress bar that draws the segments and asks for a layout
 * pass.
 */
using System.Linq;
using Sydenor.Backend.Challenge.Models;
using Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets;
using Sydenor.UI.Common.Views;
using PeldaRia.UI;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Challenge.Common
{
    public class ChallengeDetailProgressView : DetailProgressView
    {
        protected override ProgressBarView CreateProgressView(string goName)
        {
            return UIRect.Create<DetailChallengeProgressBarView>(transform, goName);
        }

        /// <summary>
        /// The cast yields null unless ProgressBarView is a DetailChallengeProgressBarView, the
        /// type that CreateProgressView builds.
        /// </summary>
        private DetailChallengeProgressBarView DetailChallengeProgressBarView => ProgressBarView as DetailChallengeProgressBarView;

        public void Set(ChallengeItem challenge, UnitSystem unitSystem)
        {
            if (challenge.IsCombo)
            {
                // Combo challenges hide the icon and widen bar spacing to 48. Their text comes
                // from the bar's labelled segment views rather than from these labels.
                DetailChallengeProgressBarView.Spacing = 48;
                ShowIcon(false);
            }
            else if (challenge.ChallengeSegments.Count == 1 && challenge.ChallengeSegments[0].IsProgressable())
            {
                // A single progressable segment shows its own progress text, split into before,
                // highlighted and after parts.
                ChallengeSegmentItem segment = challenge.ChallengeSegments[0];
                ShowIcon(false);
                var (beforeText, highlightedText, afterText) = segment.GetProgressParts(unitSystem);
                SetLabels(beforeText, highlightedText, afterText);
            }
            else
            {
                // Otherwise the icon shows with a segment count. For example, 5 segments with 2
                // finished gives SetLabels(5, 2).
                ShowIcon();
                var finishedSegmentItems = challenge.ChallengeSegments.Count(x => x.Finished);
                SetLabels(challenge.ChallengeSegments.Count, finishedSegmentItems); 
            }
            DetailChallengeProgressBarView.Set(challenge, unitSystem);
            NeedsLayoutChildren = true;
        }
    }
}
