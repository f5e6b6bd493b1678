/*
 * Creates a rounded progress bar with a translucent white track and a yellow fill.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Factories
{
    public static class ProgressBarFactory
    {
        /// <summary>
        /// A mutable static, not a constant, so changing it affects every later Create.
        /// </summary>
        public static float DefaultHeight = 12f;

        public static UIProgressBar Create(Transform parent)
        {
            var progressBar = UIRect.Create<UIProgressBar>(parent);
            progressBar.Height = DefaultHeight;
            SetStyle(progressBar);
            return progressBar;
        }

        public static void SetStyle(UIProgressBar progressBar)
        {
            if (progressBar == null)
            {
                return;
            }

            progressBar.BackgroundColor           = Colors.White20;
            progressBar.FillView.BackgroundColor  = Colors.Yellow;
            // The fill's corner radius is applied only after the forced layout pass, once the bar
            // has laid out its children.
            progressBar.SetCornerRadius(float.MaxValue);
            progressBar.NeedsLayoutChildren       = true;
            progressBar.LayoutChildrenIfNeeded();
            progressBar.FillView.SetCornerRadius(float.MaxValue);
        }
    }
}
