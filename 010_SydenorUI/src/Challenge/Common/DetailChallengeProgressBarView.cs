/*
 * A detail-page variant of the challenge progress bar. For combo challenges it uses labelled
 * segment views and writes each segment's progress text, formatted in the given unit system, into
 * its view. Non-combo challenges get the plain views.
 */
using Sydenor.Backend.Challenge.Models;
using Sydenor.UI.Common.Views.ProgressSegmentView;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Challenge.Common
{
    public class DetailChallengeProgressBarView : ChallengeProgressBarView
    {
        public override void Set(ChallengeItem challenge, UnitSystem unitSystem)
        {
            if (challenge.IsCombo)
            {
                var progressViews = Set<ProgressSegmentWithLabelView>(challenge);
                
                // View index i reads segment i, matching the order used by the generic Set.
                for (var index = 0; index < progressViews.Count; index++)
                {
                    var (beforeText, highlightedText, afterText) =  challenge.ChallengeSegments[index].GetProgressParts(unitSystem);
                    progressViews[index].SetLabels(beforeText, highlightedText, afterText);
                }
            }
            else
            {
                Set<ProgressSegmentView>(challenge);    
            }
        }
    }
}
