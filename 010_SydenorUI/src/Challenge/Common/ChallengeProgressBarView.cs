/*
 * A challenge progress bar with one segment view per challenge segment. Both public Set overloads
 * build plain segment views and ignore the unit system. Subclasses can pick another view type
 * through the generic Set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sydenor.Backend.Challenge.Models;
using Sydenor.UI.Common.Views;
using Sydenor.UI.Common.Views.ProgressSegmentView;
using PeldaRia.Maths;
using PeldaRia.UI;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Challenge.Common
{
    public class ChallengeProgressBarView : ProgressBarView
    {
        public virtual void Set(ChallengeItem challenge)
        {
            Set<ProgressSegmentView>(challenge);
        }
        
        public virtual void Set(ChallengeItem challenge, UnitSystem unitSystem)
        {
            Set<ProgressSegmentView>(challenge);
        }

        protected List<T> Set<T>(ChallengeItem challenge) where T : UIRect, IProgressSegment
        {
            var segments = challenge.ChallengeSegments;
            var allLength = segments.Count;
            var completedLength = segments.Count(x => x.Finished);
            // The base Set receives the total and finished counts and returns the segment views.
            // Below, view i is paired with segment i.
            var progressViews = Set<T>(allLength, completedLength);

            for (int i = 0; i < progressViews.Count; i++)
            {
                var segment = segments[i];
                if (segment.IsProgressable())
                {
                    // Only progressable segments get a fill value, clamped to 0..1, so a progress
                    // of 1.3 shows as full and -0.2 as empty. Other views keep what the base Set
                    // gave them.
                    progressViews[i].Value = Mathf.Clamp01(segment.GetProgress());
                }
            }

            NeedsLayoutChildren = true;
            
            return progressViews;
        }
    }
    
}
