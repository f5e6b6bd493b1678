/*
 * Places stage markers along a stage progress bar. For each stage it creates an image, sizes it
 * through the caller's callback, and loads either a bundled small sprite chosen by position or the
 * stage's badge URL. Each marker's position is the stage target divided by the last stage's
 * target. A null or empty list returns before anything is cleared, so the old markers remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Progress;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.GlobalChallenge.Tiles.Widgets
{
    public class GlobalChallengeProgressView : StagesProgressView
    {
        public void SetStages(List<GlobalChallengeStageData> stages, Func<int, Vector2> getStageIconSize, bool useSimpleIcon = false)
        {
            if (stages.IsNullOrEmpty())
                return;

            ClearStages();

            // The last stage is taken as the full length, which assumes the stages are ordered by
            // target.
            var maxMeters = stages.Last().TargetMeters;

            for (var i = 0; i < stages.Count; i++)
            {
                var stageImage = Create<UICachedImageView>(transform);
                stageImage.Color = Colors.Clear;
                // Each marker stays invisible until its image has loaded.
                stageImage.Loaded = () =>
                {
                    stageImage.Color = Colors.White;
                };

                var iconSize = getStageIconSize(i);

                if (useSimpleIcon)
                {
                    // Bundled sprite names count from 1, so the first stage loads "stage1small".
                    stageImage.Sprite = Resources.Load<Sprite>($"Images/Design3/GlobalChallenge/Stages/stage{i + 1}small");
                }
                else
                {
                    stageImage.Url = stages[i].BadgeUrl;
                }

                stageImage.Size = iconSize;

                stageImages.Add(stageImage);
                // With targets of 1000, 2500 and 5000, the markers sit at 0.2, 0.5 and 1.0 of the
                // bar.
                stagePositions.Add((float)(stages[i].TargetMeters / maxMeters));
            }

            NeedsLayoutChildren = true;
        }
    }
}
