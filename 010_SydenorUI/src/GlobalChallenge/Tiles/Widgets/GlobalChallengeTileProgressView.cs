/*
 * Wraps the stage progress bar and adds a current-stage badge plus start and end distance labels.
 * Set chooses the mode. For a joined user on a running challenge it shows progress within the
 * current stage, with the badge and labels. Otherwise it shows progress across the whole challenge
 * with those extras hidden. The bar text always shows the total distance covered. The owning tile
 * calls SetStages separately to add markers, and calls TrimHeight before its own layout.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.GlobalChallenge.Tiles.Widgets
{
    public class GlobalChallengeTileProgressView : UIRect
    {
        private UICachedRawImageView currentStageImage;
        private UILabel stageBeginningLabel;
        private UILabel stageEndLabel;

        private GlobalChallengeProgressView progressView;

        protected override void Initialize()
        {
            base.Initialize();

            progressView = Create<GlobalChallengeProgressView>(transform);
            progressView.name = "progressView";

            currentStageImage = Create<UICachedRawImageView>(transform);
            currentStageImage.Size = new Vector2(48, 48);

            stageBeginningLabel = LabelFactory.Design3.Create(transform, "stageBeginningLabel", LabelStyles.Text20Bold, Colors.Design3.Text.Subtle);
            stageEndLabel = LabelFactory.Design3.Create(transform, "stageEndLabel", LabelStyles.Text20Bold, Colors.Design3.Text.Subtle);
        }

        public void SetStages(List<GlobalChallengeStageData> stages)
        {
            // Markers always use the bundled small sprites at the fixed size below.
            progressView.SetStages(stages, GetStageIconSize, true);
        }

        /// <summary>
        /// Returns 24 by 24 for every index.
        /// </summary>
        private Vector2 GetStageIconSize(int index)
        {
            return new Vector2(24, 24);
        }

        public void Set(GlobalChallengeViewModel challenge, UnitSystem unitSystem)
        {
            if (challenge.Joined)
            {
                // Markers are cleared for every joined user; the tile adds them back itself for
                // finished challenges.
                progressView.ClearStages();
                if (challenge.Finished)
                {
                    SetFullProgress(challenge);
                }
                else
                {
                    currentStageImage.Active = true;
                    stageBeginningLabel.Active = true;
                    stageEndLabel.Active = true;

                    // The current stage is the first one in the Active state, or the last stage if
                    // none is active; with no stages it stays null and SetStageProgress leaves the
                    // bar value unchanged.
                    var currentStage = challenge.Stages.FirstOrDefault(s => s.State == GlobalChallengeStageState.Active);
                    if (currentStage == null && challenge.Stages.Count > 0)
                    {
                        currentStage = challenge.Stages.Last();
                    }

                    SetStageProgress(challenge, currentStage, unitSystem);
                }
            }
            else
            {
                SetFullProgress(challenge);
            }

            var distanceString = Units.FormatDistance(challenge.CurrentMeters, unitSystem);
            progressView.SetProgressText(distanceString);

            NeedsLayoutChildren = true;
        }

        private void SetFullProgress(GlobalChallengeViewModel challenge)
        {
            currentStageImage.Active = false;
            stageBeginningLabel.Active = false;
            stageEndLabel.Active = false;

            // Shows the fraction of the whole challenge, e.g. 2500 of 5000 metres gives 0.5. This
            // needs at least one stage, because Last() throws on an empty list.
            progressView.Value = (float)(challenge.CurrentMeters / challenge.Stages.Last().TargetMeters);
        }

        private void SetStageProgress(GlobalChallengeViewModel challenge, GlobalChallengeStageData currentStage, UnitSystem unitSystem)
        {
            if (currentStage == null)
                return;

            var currentStageIndex = challenge.Stages.ToList().IndexOf(currentStage);

            // If the stage is not found in the list, IndexOf returns -1, which is raised to 0 so
            // it is treated as the first stage.
            currentStageIndex = Mathf.Max(currentStageIndex, 0);

            var startDistancePoint = 0f;

            if (currentStageIndex == 0)
            {
                stageBeginningLabel.Text = Units.FormatDistance(0d, unitSystem);
            }
            else
            {
                stageBeginningLabel.Text = Units.FormatDistance(challenge.Stages[currentStageIndex - 1].TargetMeters, unitSystem);
                startDistancePoint = (float)challenge.Stages[currentStageIndex - 1].TargetMeters;
            }

            stageEndLabel.Text = Units.FormatDistance(currentStage.TargetMeters, unitSystem);

            currentStageImage.Url = currentStage.BadgeUrl;

            // Progress is measured only within the stage. With a previous target of 1000, a
            // current target of 2500 and 1600 metres covered, the value is 600 / 1500 = 0.4.
            progressView.Value = (float)((challenge.CurrentMeters - startDistancePoint) / (currentStage.TargetMeters - startDistancePoint));
        }

        public void TrimHeight()
        {
            progressView.SetPreferredHeight(8);
            // The bar's preferred height is 8, plus an 8 margin that matches the Height - 8 bottom
            // used in LayoutChildren.
            Height = progressView.Height + 8;

            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            progressView.Bottom = Height - 8;

            if (currentStageImage.Active)
            {
                stageBeginningLabel.TrimSize();
                stageEndLabel.TrimSize();

                // The bar takes what is left after both labels and the badge, minus 60 for the
                // three 20-wide gaps between the badge, start label, bar and end label. All of
                // them are centred on the bar's progress line.
                progressView.Width = Width - stageBeginningLabel.Width - stageEndLabel.Width - currentStageImage.Width - 60;

                currentStageImage.Left = 0;
                currentStageImage.CenterY = progressView.ProgressCenterY;

                stageBeginningLabel.Left = currentStageImage.Right + 20;
                stageBeginningLabel.CenterY = progressView.ProgressCenterY;

                progressView.Left = stageBeginningLabel.Right + 20;

                stageEndLabel.Left = progressView.Right + 20;
                stageEndLabel.CenterY = progressView.ProgressCenterY;
            }
            else
            {
                progressView.Width = Width;
                progressView.Left = 0;
            }

            // The bar's width or position may have changed, so its own children are laid out
            // again.
            progressView.NeedsLayoutChildren = true;
        }
    }
}
