/*
 * Shows a global challenge on a cloned tile template. The constructor looks up every named child
 * once and hooks tooltip positioning to layout changes. Set then fills the images and participant
 * count, and uses the joined and finished flags to choose which button or progress block is shown.
 * SetProgress draws one of two progress views: a bar for the active stage while the user takes
 * part, or an overall bar with a marker per stage. The overall tooltip can only be placed once the
 * label has a layout width, so it is positioned both during SetProgress and again whenever its
 * geometry changes.
 */
using Caliburn.Micro;
using static Sydenor.Backend.ContentProvider.AddressRegistry;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Color = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles;

/// <summary>
/// Tile reporting a selected global challenge.
/// </summary>
public class GlobalChallengeTile : Tile
{
    /// <summary>
    /// Every stage marker gets this shared class plus a numbered class built from the prefix,
    /// starting at 1, so marker styles can target individual stages.
    /// </summary>
    private const string ProgressStageClassName = "progress-stage";
    private const string ProgressStagePrefixClassName = "stage-";

    private readonly RemoteImage backgroundImage;
    private readonly RemoteImage logo;

    private readonly Label participantsLabel;
    private readonly Label timeLabel;

    private readonly VisualElement userProgress;
    private readonly RemoteImage userProgressAvatar;
    private readonly Label userProgressDoneLabel;
    private readonly Label userProgressGoalLabel;
    private readonly Button joinButton;
    private readonly Button resultsButton;

    private readonly VisualElement globalProgress;
    private readonly ProgressBar globalProgressBar;
    private readonly VisualElement globalProgressStages;
    private readonly VisualElement globalProgressPointer;
    private readonly Label globalProgressTooltipLabel;

    private readonly VisualElement stageProgress;
    private readonly RemoteImage stageProgressImage;
    private readonly ProgressBar stageProgressProgressBar;
    private readonly Label stageProgressLeftLabel;
    private readonly Label stageProgressRightLabel;
    private readonly VisualElement stageProgressTooltip;
    private readonly Label stageProgressTooltipLabel;


    #region Constructors -----------------------------------------------------------------------------------------------

    /// <param name="sizeType">The <see cref="TileSizeType.Wide">wide</see> type creates tile in wide orientation and wide image ratio, otherwise vertical tiles.</param>
    /// <param name="data">Specifies set up of this tile, can be set later by the <see cref="Set"/> method.</param>
    public GlobalChallengeTile(TileSizeType sizeType, GlobalChallengeViewModel? data = null) :
        this(UitkTileAssets.GetGlobalChallengeTile(sizeType).CloneTree(), data)
    {
    }

    /// <summary>
    /// Each lookup asserts that the named element exists, so a template missing any of these names
    /// fails here rather than on a later Set.
    /// </summary>
    public GlobalChallengeTile(VisualElement root, GlobalChallengeViewModel? data = null) : base(root)
    {
        // code needs to be in constructor because methods like ToString use components

        backgroundImage = root.AssertQ<RemoteImage>("BackgroundImage");
        logo = root.AssertQ<RemoteImage>("LogoImage");

        var bottomLine = root.AssertQ("BottomLine");
        participantsLabel = bottomLine.AssertQ("Participants").AssertQ<Label>("Label");
        timeLabel = bottomLine.AssertQ("Time").AssertQ<Label>("Label");

        userProgress = root.AssertQ("UserProgress");
        userProgressAvatar = userProgress.AssertQ<RemoteImage>("AvatarImage");
        userProgressDoneLabel = userProgress.AssertQ<Label>("DoneLabel");
        userProgressGoalLabel = userProgress.AssertQ<Label>("GoalLabel");
        joinButton = root.AssertQ<Button>("JoinButton");
        resultsButton = root.AssertQ<Button>("ResultsButton");

        globalProgress = root.AssertQ("GlobalProgress");
        globalProgressBar = globalProgress.AssertQ<ProgressBar>("ProgressBar");
        globalProgressStages = globalProgress.AssertQ("ProgressStages");
        globalProgressPointer = globalProgress.AssertQ("ProgressPointer");
        globalProgressTooltipLabel = globalProgress.AssertQ<Label>("TooltipLabel");

        stageProgress = root.AssertQ("StageProgress");
        stageProgressImage = stageProgress.AssertQ<RemoteImage>("StageImage");
        stageProgressProgressBar = stageProgress.AssertQ<ProgressBar>("ProgressBar");
        stageProgressLeftLabel = stageProgress.AssertQ<Label>("LeftLabel");
        stageProgressRightLabel = stageProgress.AssertQ<Label>("RightLabel");
        // In the stage block the tooltip container is the element named ProgressPointer, and its
        // text is the first Label found inside it.
        stageProgressTooltip = stageProgress.AssertQ("ProgressPointer");
        stageProgressTooltipLabel = stageProgressTooltip.AssertQ<Label>();

        // The label's width changes when its text or the layout changes, which alters the clamp
        // bounds, so the tooltip is placed again after each geometry change.
        globalProgressTooltipLabel.RegisterCallback<GeometryChangedEvent>(_ => PositionGlobalProgressTooltip());

        if (data != null)
        {
            Set(data);
        }
    }

    #endregion

    /// <summary>
    /// Display set up of this tile.
    /// </summary>
    /// <param name="data">Specifies the new setup of the tile.</param>
    public void Set(GlobalChallengeViewModel data)
    {
        Analytics = data.Analytics;

        backgroundImage.Url = data.ImageUrl;
        logo.Url = data.LogoUrl;

        participantsLabel.text = data.RegisteredUsersCount.ToString();
        timeLabel.text = "";

        // These three settings give three exclusive states. Not joined and unfinished shows the
        // join button, joined and unfinished shows the user's progress, and finished shows only
        // the results button, whether or not the user joined.
        joinButton.SetDisplay(!data.Joined && !data.Finished);
        resultsButton.SetDisplay(data.Finished);
        userProgress.SetDisplay(data.Joined && !data.Finished);
        // This reads back the display state set just above, so the block runs only when joined and
        // not finished.
        if (userProgress.GetDisplay())
        {
            userProgressAvatar.Url = IoC.Get<IUserProfileManager>().GetUser().ProfileImageUrl;
            // The done label takes only the first part of the formatted distance. The goal label
            // joins both parts with a space after a " / " separator, so the two labels read as one
            // done / goal figure.
            userProgressDoneLabel.text = Units.FormatDistanceParts(data.CurrentStageUserContributedMeters, UnitSystem).Item1;
            var goalParts = Units.FormatDistanceParts(data.MetersPerTierToQualify, UnitSystem);
            userProgressGoalLabel.text = " / " + goalParts.Item1 + " " + goalParts.Item2;
        }

        SetProgress(data);

        // The click target does not depend on the data, so every challenge tile opens the same
        // global challenge detail page.
        ClickAction = () => Screens.Push(DetailAddress.GlobalChallenge.Page);

        AddTags(data);
        SetProgress(data);
        Root.DeactivateChildrenPicking(false);
    }


    private void AddTags(GlobalChallengeViewModel data)
    {
        // The two flags are checked separately, so a challenge that is both joined and finished
        // gets both tags.
        if (data.Joined)
        {
            var label = I18n.Get("JoinedTag");
            AddTag(
                text: label,
                backgroundColor: Color.Design3.NonContextual.Eucalyptus.Default,
                textColor: Color.Design3.NonContextual.DarkInkBlue.Default,
                iconPath: "Images/Vector/icon-yes-bold",
                Color.Design3.NonContextual.DarkInkBlue.Default);
        }
        if (data.Finished)
        {
            var label = I18n.Get("DoneTag");
            AddTag(
                text: label,
                backgroundColor: Color.Design3.NonContextual.JonquilYellow.Default,
                textColor: Color.Design3.NonContextual.DarkInkBlue.Default,
                iconPath: "Images/Vector/icon-yes-bold",
                Color.Design3.NonContextual.DarkInkBlue.Default);
        }
    }


    private void SetProgress(GlobalChallengeViewModel data)
    {
        // Stage markers are rebuilt on each call, so clearing them first keeps repeated Set calls
        // from stacking duplicates. The clear runs in both branches, so the stage branch also
        // leaves no markers behind.
        globalProgressStages.Clear();

        if (data.Joined && !data.Finished)
        {
            globalProgress.SetDisplay(false);
            stageProgress.SetDisplay(true);

            // The active stage is the first stage whose state is Active. Without one the method
            // returns after the display switch, and the stage bar keeps its old values.
            var currentStage = data.Stages.FirstOrDefault(s =>
                s.State == GlobalChallengeStageState.Active);
            if (currentStage == null)
            {
                Log.Warn("Global challenge tile: there is no current stage for GCH and the challenge is not finished!");
                return;
            }

            // The lower bound is the target of the stage before the active one. For the first
            // stage the index is -1, ElementAtOrDefault returns null, and the bound falls back to
            // 0.
            var previousTarget = data.Stages.ElementAtOrDefault(data.Stages.IndexOf(currentStage) - 1)?.TargetMeters ?? 0;
            var nextTarget = currentStage.TargetMeters;

            // Progress is measured within the current stage only. With targets 10000 and 25000 for
            // the previous and active stages and 16000 meters done, the result is 6000 / 15000 =
            // 0.4. Values outside the stage are clamped to 0..1.
            var progress = Mathf.Clamp01((float)(data.CurrentMeters - previousTarget) / (float)(nextTarget - previousTarget));

            stageProgressImage.Url = currentStage.BadgeUrl;
            stageProgressProgressBar.value = progress;
            stageProgressLeftLabel.text = Units.FormatDistance(previousTarget, UnitSystem);
            stageProgressRightLabel.text = Units.FormatDistance(nextTarget, UnitSystem);
            // The tooltip's left edge is set as a percentage of its container, so 0.4 puts it at
            // 40% of the bar.
            stageProgressTooltip.style.left = Length.Percent(progress * 100);
            stageProgressTooltipLabel.text = Units.FormatDistance(data.CurrentMeters, UnitSystem);

        }
        else
        {
            globalProgress.SetDisplay(true);
            stageProgress.SetDisplay(false);

            // The last stage's target is the full scale of the overall bar. Last throws on an
            // empty sequence, so this branch needs at least one stage.
            var lastTarget = data.Stages.Last().TargetMeters;

            var progress = Mathf.Clamp01((float)(data.CurrentMeters / lastTarget));

            globalProgressBar.value = progress;

            globalProgressPointer.style.left = Length.Percent(progress * 100);
            PositionGlobalProgressTooltip();
            globalProgressTooltipLabel.text = Units.FormatDistance(data.CurrentMeters, UnitSystem);

            // Each marker is placed at its target's share of the full scale. With stage targets
            // 10000, 25000 and 50000, the markers sit at 20%, 50% and 100% and get the classes
            // stage-1 to stage-3.
            for (var i = 0; i < data.Stages.Count; ++i)
            {
                var stage = data.Stages[i];
                var element = new VisualElement
                {
                    name = $"stage-{i}"
                };
                element.AddToClassList(ProgressStageClassName);
                element.AddToClassList($"{ProgressStagePrefixClassName}{i + 1}");

                var position = Mathf.Clamp01((float)(stage.TargetMeters / lastTarget));
                element.style.left = Length.Percent(position * 100);

                globalProgressStages.Add(element);
            }
        }
    }


    /// <summary>
    /// The tooltip is centred on the pointer's left edge but kept inside its parent.
    /// </summary>
    private void PositionGlobalProgressTooltip()
    {
        const float ScreenMargin = 0f;

        // Before the first layout pass the widths are not yet known, so placement waits for the
        // GeometryChangedEvent callback.
        if (!globalProgressTooltipLabel.IsLayouted()) return;

        var labelWidth = globalProgressTooltipLabel.layout.width;
        var parentWidth = globalProgressTooltipLabel.parent.layout.width;

        // The pointer's rectangle is converted into the label parent's coordinates so that both
        // positions are measured in the same space.
        var pointerRect = globalProgressPointer.parent.ChangeCoordinatesTo(
            globalProgressTooltipLabel.parent, globalProgressPointer.layout);
        // The result is clamped to the parent width. With a parent 300 wide and a label 60 wide, a
        // pointer at x = 20 gives -10, clamped to 0, and a pointer at x = 290 gives 260, clamped
        // to 240.
        var position = Mathf.Clamp(
            pointerRect.xMin - labelWidth / 2,
            // ensure the label can't escape from screen
            ScreenMargin,
            parentWidth - labelWidth);
        globalProgressTooltipLabel.style.translate = new Translate(position, 0f);
    }
}
