/*
 * Builds and fills a long-term challenge tile from a UI template. The constructor looks up the
 * named child elements once, and Set copies a view model's challenge data into the labels, join
 * button, background image, tags and a staged progress bar. SetProgress rebuilds one element per
 * stage, moves the shared pointer element into the current stage's element and stores that element
 * in activeStageElement. PositionProgressTooltip reads that field to center the tooltip label over
 * the active stage. It runs at the end of SetProgress and again whenever the label's geometry
 * changes, because element widths are only valid after layout.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using System;
using Sydenor.UI.Common.Consts;
using Sydenor.Backend.LongTermChallenge;
using PeldaRia.Utils.Threading;
using Sydenor.UI.Common.Formatting;
using Sydenor.Backend.Translation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    /// <summary>
    /// Represents a tile for a long-term challenge.
    /// </summary>
    public class LongTermChallengeTile : Tile
    {
        private const string ProgressStageClassName = "progress-stage";
        /// <summary>
        /// Every stage element gets ProgressStageClassName. The prefix forms both its zero-based
        /// name and an extra one-based class, so the first stage is named "stage-0" but carries the
        /// class "stage-1".
        /// </summary>
        private const string ProgressStagePrefixClassName = "stage-";

        private readonly Label titleLabel;
        private readonly Label participantCountLabel;
        private readonly Label endsInLabel;
        private readonly Button joinButton;
        private readonly RemoteImage image;
        private readonly VisualElement progressStages;
        private readonly VisualElement progressPointer;
        private readonly ProgressBar progressBar;
        private readonly VisualElement tooltip;
        private readonly Label tooltipLabel;

        /// <summary>
        /// The stage element that currently holds progressPointer. It is null when there are no
        /// usable stages, the challenge has ended or no stage is current, and null hides both the
        /// tooltip and the pointer.
        /// </summary>
        private VisualElement activeStageElement;

        public LongTermChallengeTile(TileSizeType sizeType, LongTermChallengeViewModel data = null)
            : this(UitkTileAssets.GetLongTermChallengeTile(sizeType).CloneTree(), data)
        {
        }

        /// <summary>
        /// Each field is found by element name under root, so the template must contain these
        /// names. data may be null and supplied later through Set.
        /// </summary>
        public LongTermChallengeTile(VisualElement root, LongTermChallengeViewModel data = null)
            : base(root)
        {
            titleLabel = root.AssertQ<Label>("TitleLabel");
            participantCountLabel = root.AssertQ("Attributes").AssertQ("Participants").AssertQ<Label>("Value");
            endsInLabel = root.AssertQ("Attributes").AssertQ("EndsIn").AssertQ<Label>("Value");
            joinButton = root.AssertQ<Button>("JoinButton");
            image = root.AssertQ<RemoteImage>("BackgroundImage");

            var progress = root.AssertQ("Progress");
            progressStages = progress.AssertQ("ProgressStages");
            progressPointer = progressStages.AssertQ("ProgressPointer");
            progressBar = progress.AssertQ<ProgressBar>();
            tooltip = progress.AssertQ("Tooltip");
            tooltipLabel = tooltip.AssertQ<Label>();
            // Re-centers the tooltip whenever the label is resized, for example after its text
            // changes, since the clamp in PositionProgressTooltip needs the label's current width.
            tooltipLabel.RegisterCallback<GeometryChangedEvent>(_ => PositionProgressTooltip());

            activeStageElement = null;

            if (data != null)
                Set(data);
        }

        /// <summary>
        /// data and data.Data are dereferenced directly, so neither may be null here.
        /// </summary>
        public void Set(LongTermChallengeViewModel data)
        {
            Analytics = data.Analytics;

            titleLabel.text = data.Data.Title.ToUpper();
            participantCountLabel.text = data.Data.RegisteredUsersCount.ToString();
            endsInLabel.text = GetChallengeStartOrEndText(data.Data);
            // The join button is shown only while the user hasn't joined and the challenge hasn't
            // ended.
            joinButton.SetDisplay(!data.Data.UserData.HasJoined && !data.Data.HasEnded());
            image.Url = data.Data.ImageUrl;

            tooltipLabel.text = GetChallengeProgressText(data.Data);

            // The lambda captures this data instance. If OnTileClickAction is null, a click does
            // nothing.
            ClickAction = () => data.OnTileClickAction?.Process().AsyncCall();
            AddTags(data.Data);
            SetProgress(data);

            Root.DeactivateChildrenPicking();
            SetCaptionTag(data.ContextData?.CaptionTag);
        }

        /// <summary>
        /// Completing all stages takes precedence over having joined. A user who has neither joined
        /// nor completed gets no tag. The two tags differ only in text and text colour.
        /// </summary>
        private void AddTags(LongTermChallengeData data)
        {
            if (data.UserCompletedAllStages())
            {
                var tagText = I18n.Get("DoneTag");
                var backgroundColor = Colors.Design3.NonContextual.DarkInkBlue.Default;
                var tagIconBgColor = Colors.Design3.NonContextual.DarkInkBlue.Default;
                AddTag(tagText, Colors.Design3.NonContextual.JonquilYellow.Default, backgroundColor, "Images/Vector/icon-yes-bold",
                    tagIconBgColor);
            }
            else if (data.UserData.HasJoined)
            {
                var tagText = I18n.Get("JoinedTag");
                var backgroundColor = Colors.Design3.NonContextual.DarkInkBlue.Default;
                var tagIconBgColor = Colors.Design3.NonContextual.DarkInkBlue.Default;
                AddTag(tagText, Colors.Design3.NonContextual.Eucalyptus.Default, backgroundColor, "Images/Vector/icon-yes-bold",
                    tagIconBgColor);
            }
        }

        /// <summary>
        /// Clears the old stage elements and detaches the pointer first, so a repeated call starts
        /// from scratch. It then returns early, leaving no pointer target, when the stages are
        /// missing, the first or last stage has no unlock date, or the last stage unlocks no later
        /// than the first.
        /// </summary>
        private void SetProgress(LongTermChallengeViewModel data)
        {
            List<LongTermChallengeStageData> stages = data.Data.Stages;
            progressStages.Clear();
            activeStageElement = null;
            progressPointer.RemoveFromHierarchy();
            if (stages == null || stages.Count == 0)
                return;

            var startDate = stages.First()?.UnlockDate;
            var endDate = stages.Last()?.UnlockDate;
            if (!startDate.HasValue || !endDate.HasValue)
                return;

            // The span only serves as a guard. A single stage, for example, gives a span of zero,
            // so no stage elements are built.
            var diffSeconds = endDate.Value.Subtract(startDate.Value).TotalSeconds;
            if (diffSeconds <= 0)
                return;

            for (var i = 0; i < stages.Count; i++)
            {
                var stageFill = new VisualElement { name = $"{ProgressStagePrefixClassName}{i}" };
                stageFill.AddToClassList(ProgressStageClassName);
                stageFill.AddToClassList($"{ProgressStagePrefixClassName}{i + 1}");
                progressStages.Add(stageFill);
            }

            // The index is read only when a current stage exists and the challenge is still
            // running; otherwise no stage receives the pointer.
            var currentStage = data.Data.GetCurrentStage();
            var activeStageIndex = stages.IndexOf(currentStage);
            if (data.Data.HasEnded() || currentStage == null)
            {
                activeStageElement = null;
            }
            else
            {
                activeStageElement = progressStages[activeStageIndex];
            }

            activeStageElement?.Add(progressPointer);
            // With highValue set to 1, the progress value acts as a fraction, so 0.5 fills half
            // the bar.
            progressBar.highValue = 1;
            progressBar.value = data.Data.GetUserChallengeProgressValue();
            // Also called here because switching the active stage need not change the label's
            // size, and so need not fire the geometry callback.
            PositionProgressTooltip();
        }

        private void PositionProgressTooltip()
        {
            // Until the label reports that it has been laid out, the widths below are not usable.
            // The geometry callback retries after layout.
            if (!tooltipLabel.IsLayouted())
                return;

            tooltip.SetVisible(activeStageElement != null);
            progressPointer.SetVisible(activeStageElement != null);

            if (activeStageElement == null)
                return;

            var tooltipWidth = tooltip.layout.width;
            var tooltipLabelWidth = tooltipLabel.layout.width;
            // The active stage's center is converted from progressStages' coordinates into the
            // tooltip's coordinates, so the label can be translated relative to the tooltip.
            var targetXOfStage = progressStages.ChangeCoordinatesTo(
                tooltip, activeStageElement.layout.center).x;
            // Centers the label on that x and clamps it to stay inside the tooltip. For example,
            // with a 300-wide tooltip and a 100-wide label, a center of 20 gives -30, clamped to
            // 0, and a center of 280 gives 230, clamped to 200.
            var tooltipLabelXPosition =
                Mathf.Clamp(targetXOfStage - tooltipLabelWidth / 2, 0, tooltipWidth - tooltipLabelWidth);
            tooltipLabel.style.translate = new StyleTranslate(new Translate(tooltipLabelXPosition, 0));
        }

        /// <summary>
        /// Chooses the text by phase: the time left until StartDate before the start, the time left
        /// until EndDate while running, and a fixed ended label afterwards. Dates are converted to
        /// UTC before subtracting the current UTC time.
        /// </summary>
        private static string GetChallengeStartOrEndText(LongTermChallengeData challenge)
        {
            if (!challenge.HasStarted())
            {
                return I18n.Get("ChallengeTileViewChallengeStartsInLabel",
                    TimeTextHelper.Abbreviate(challenge.StartDate.ToUniversalTime() - DateTime.UtcNow));
            }

            if (!challenge.HasEnded())
            {
                return I18n.Get("ChallengeTileViewChallengeEndsInLabel",
                    TimeTextHelper.Abbreviate(challenge.EndDate.ToUniversalTime() - DateTime.UtcNow));
            }

            return I18n.Get("ChallengeTileViewChallengeEndedLabel");
        }

        /// <summary>
        /// The checks run in priority order: all stages completed, then no current stage, then the
        /// current stage already completed. Otherwise the stage number shown is one-based, so list
        /// index 2 appears as stage 3.
        /// </summary>
        private static string GetChallengeProgressText(LongTermChallengeData challenge)
        {
            var currentStage = challenge.GetCurrentStage();

            if (challenge.UserCompletedAllStages())
            {
                return I18n.Get("LongTermChallengeAllStagesCompleted");
            }
            if (currentStage == null)
            {
                return I18n.Get("LongTermChallengeNotStartedYet");
            }
            
            if (challenge.UserCompletedStage(currentStage.Id))
            {
                return I18n.Get("LongTermChallengeCurrentStageCompleted");
            }

            return I18n.Get("LongTermChallengeRideStageNow", challenge.Stages.IndexOf(currentStage) + 1);
        }
    }
}
