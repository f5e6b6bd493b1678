/*
 * A completion overlay without a reward row. The title keeps its largest font size instead of
 * auto-sizing. After an optional delay set through SetStartDelay, the appear and button animations
 * start together. Once it has finished, the title is trimmed to leave at least 80 units on each
 * side.
 */
using System.Collections;
using System.Collections.Generic;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.CompletionScreen
{
    public class CompletionOverlayScreenWithoutRewards : CompletionOverlayScreen
    {
        public void SetStartDelay(float delay)
        {
            startDelay = delay;
        }

        protected override void CreateTitleLabel()
        {
            base.CreateTitleLabel();

            titleLabel.EnableAutoSizing = false;
            titleLabel.FontSize = titleLabel.FontSizeMax;
        }

        protected override IEnumerator Animate()
        {
            yield return null;

            animationState = AnimationState.Running;

            if (startDelay > 0)
            {
                yield return new WaitForSeconds(startDelay);
            }

            animationState = AnimationState.Running;
            AppearAnimation();
            AnimateButton();

            // After a fixed one-second wait the state becomes Finished and a relayout is
            // requested.
            yield return new WaitForSeconds(1);
            animationState = AnimationState.Finished;
            NeedsLayoutChildren = true;
        }

        protected override void AnimationFinishedLayout()
        {
            titleLabel.TrimSize();
            // For example, with Width 1000 the title is capped at 1000 - 160 = 840.
            titleLabel.Width = Mathf.Min(titleLabel.Width, Width - 2 * 80);
        }

        private float startDelay;
    }
}
