/*
 * Base class for the ride-next tiles. It binds the shared tile template, turns the sample tag and
 * attribute into reusable templates and styles the ride button by button type. Subclasses fill in
 * title, tags and attributes through the protected helpers, and Clicked is raised when the rider
 * accepts. Pointer, click and focus events only raise ExpandRequested; the parent then sets
 * Expanded, which toggles the "expanded" class and drives the pedalling checker. For recommended
 * tiles a per-frame schedule counts down 30 seconds of continuous pedalling and accepts the ride
 * by itself, unless the tile collapses first.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Training.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Attribute = Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts.Attribute;

namespace Sydenor.UI.UIToolkit.RideNext {
    public abstract class RideNextTile : UitkTemplateScript {
        /// <summary>
        /// Inactive is the default for tiles that never get a checker, Standby waits for the first
        /// expand and Active counts down. Cancelled is final, because no code moves the state out
        /// of it.
        /// </summary>
        private enum PedallingCheckerState {
            Inactive,
            Standby,
            Active,
            Cancelled
        }

        /// <summary>
        /// Seconds of continuous pedalling needed before the tile accepts the ride; also the value
        /// the counter resets to whenever pedalling stops.
        /// </summary>
        private const float InitialCounterCount = 30f;
        private readonly VisualTreeAsset tagAsset;
        private readonly VisualTreeAsset attributeAsset;
        protected readonly Label title;
        private readonly VisualElement attributes;
        private readonly VisualElement tags;
        private readonly VisualElement doneTag;
        protected readonly VisualElement tile;

        private readonly Button button;
        private readonly Label countdown;
        private readonly VisualElement progressBar;

        private PedalingChecker pedalingChecker;
        private float pedallingCounter;
        private float lastPedallingUpdate;
        private PedallingCheckerState pedallingCheckerState;
        public Button Button => button;

        /// <summary>
        /// Asks up the chain to expand this tile. Parent should set the Expanded property to set tile UI state
        /// </summary>
        public Action ExpandRequested { get; set; }

        public Action<RideNextAnalyticsActionType> Clicked { get; set; }

        public bool Expanded {
            get => tile.ClassListContains("expanded");
            set {
                tile.EnableInClassList("expanded", value);
                // Expanding moves a waiting checker to Active and collapsing an active one cancels
                // it, so the countdown runs only while the tile is expanded.
                UpdatePedallingCheckerState(value);
            }
        }

        public bool ExtraMargin {
            get => tile.ClassListContains("extra-margin");
            set => tile.EnableInClassList("extra-margin", value);
        }

        protected RideNextTile(VisualElement root, string challengeBadgeUrl, RideNextButtonType buttonType) : base(root) {
            tile = root.AssertQ("Tile");
            tile.RemoveFromClassList("expanded");

            title = tile.AssertQ<Label>("Title");
            title.EnableInClassList("default", buttonType != RideNextButtonType.Again);
            title.EnableInClassList("muted", buttonType == RideNextButtonType.Again);

            var badge = root.AssertQ("ChallengeBadge");
            if (string.IsNullOrEmpty(challengeBadgeUrl)) {
                badge.style.display = DisplayStyle.None;
            } else {
                badge.style.display = DisplayStyle.Flex;
                badge.AssertQ<RemoteImage>("Badge").Url = challengeBadgeUrl;
            }

            attributes = tile.AssertQ("Attributes");
            // The first child of the Attributes container is the template for every attribute
            // added later, so the container must hold at least one child. It is then emptied so
            // that only real attributes remain.
            attributeAsset = attributes.Children().First().GetTemplate();
            attributes.Clear();

            tags = tile.AssertQ("Tags");
            doneTag = tags.AssertQ(className: "done-tag");
            // The sample tag supplies the tag template, and every other child except the done tag
            // is removed. The done tag stays in place, hidden until AnimateDoneTag.
            tagAsset = tags.AssertQ(className: "sample-tag").GetTemplate();
            tags.Children().ToList().Where(tag => tag != doneTag).ToList()
                .ForEach(tag => tag.RemoveFromHierarchy());
            doneTag.SetDisplay(false);

            tile.AssertQ("RecommendedGradient").SetDisplay(buttonType == RideNextButtonType.Recommended);

            countdown = tile.AssertQ<Label>("Countdown");
            button = tile.AssertQ<Button>("RideButton");
            progressBar = tile.AssertQ("PedallingProgress");
            
            SetButton(buttonType);

            // Clicks, pointer movement and focus never expand the tile directly; they only ask the
            // parent through ExpandRequested.
            tile.RegisterCallback<ClickEvent>(_ => ExpandRequested?.Invoke());
            tile.RegisterCallback<PointerMoveEvent>(_ => ExpandRequested?.Invoke());
            tile.RegisterCallback<FocusEvent>(_ => ExpandRequested?.Invoke());
            button.RegisterCallback<FocusEvent>(_ => ExpandRequested?.Invoke());

            SetUpPedallingChecker(buttonType == RideNextButtonType.Recommended);
        }

        public void HideTags() {
            tile.AddToClassList("no-tags");
        }

        public void AnimateDoneTag(Action onAnimationFinish) {
            // The tag appears in its "big" style and returns to normal size after 1000 ms. The
            // callback runs at 3000 ms, and both steps use the tag's own scheduler.
            doneTag.AddToClassList("big");
            doneTag.SetDisplay(true);
            doneTag.schedule
                .Execute(() => doneTag.RemoveFromClassList("big"))
                .ExecuteLater(1000);
            doneTag.schedule
                .Execute(onAnimationFinish)
                .ExecuteLater(3000);
        }

        private void SetUpPedallingChecker(bool allow) {
            // Tiles other than Recommended hide the countdown and progress bar and get no checker,
            // so their state stays Inactive.
            if (!allow) {
                countdown.SetDisplay(false);
                progressBar.SetDisplay(false);
                return;
            }

            countdown.SetDisplay(true);
            progressBar.SetDisplay(true);
            pedalingChecker = new PedalingChecker(IoC.Get<DeviceSetManager>(), TimeSpan.FromSeconds(1));
            pedallingCounter = InitialCounterCount;
            lastPedallingUpdate = Time.time;
            progressBar.style.scale = new Vector2(0, 1);

            // UpdatePedalling runs on every scheduler tick from 1 ms onward for the tile's life;
            // the state check inside decides whether it does any work.
            countdown.schedule.Execute(UpdatePedalling).Every(0).StartingIn(1);
            pedallingCheckerState = PedallingCheckerState.Standby;
        }

        private void UpdatePedallingCheckerState(bool extended) {
            if (extended && pedallingCheckerState == PedallingCheckerState.Standby) {
                pedallingCheckerState = PedallingCheckerState.Active;
            } else if (!extended && pedallingCheckerState == PedallingCheckerState.Active) {
                countdown.SetDisplay(false);
                progressBar.SetDisplay(false);
                pedallingCheckerState = PedallingCheckerState.Cancelled;
            }
        }

        private void UpdatePedalling() {
            // The timestamp is refreshed before the state check, so time spent in Standby is not
            // counted as one large delta once the tile becomes Active.
            var delta = Time.time - lastPedallingUpdate;
            lastPedallingUpdate = Time.time;
            if (pedallingCheckerState != PedallingCheckerState.Active) {
                return;
            }

            pedalingChecker?.CheckActivity();
            if (pedalingChecker.IsActive) {
                // Continuous pedalling lowers the counter by the elapsed seconds, clamped at 0,
                // and any gap in pedalling resets it to the full 30 seconds.
                pedallingCounter = Mathf.Max(pedallingCounter - delta, 0);
            } else {
                pedallingCounter = InitialCounterCount;
            }

            countdown.text = I18n.Get("RideNextTilePedalToRideLabel", pedallingCounter.ToString("0"));
            // The bar's horizontal scale grows as the counter runs down; with 15 seconds left it
            // is close to 0.5.
            progressBar.style.scale = new Vector2(1 - (pedallingCounter - delta) / InitialCounterCount, 1);
            // Once the counter reaches 0 this fires a single time and the checker stops running
            // down.
            if (pedallingCounter <= 0) {
                pedallingCheckerState = PedallingCheckerState.Cancelled;
                Clicked?.Invoke(RideNextAnalyticsActionType.AcceptViaPedalling);
            }
        }

        private void SetButton(RideNextButtonType buttonType) {
            button.EnableInClassList("alternative", buttonType != RideNextButtonType.Recommended);
            button.EnableInClassList("highlight", buttonType == RideNextButtonType.Recommended);
            button.Clicked(() => Clicked?.Invoke(RideNextAnalyticsActionType.AcceptViaClick));
            // Only Again uses the ride-again text. Recommended, Normal and any other value share
            // the ride text, which is shown in upper case.
            button.text = (buttonType switch {
                RideNextButtonType.Again => I18n.Get("RideNextTileRideAgain"),
                RideNextButtonType.Recommended => I18n.Get("RideNextTileRide"),
                RideNextButtonType.Normal => I18n.Get("RideNextTileRide"),
                _ => I18n.Get("RideNextTileRide")
            }).ToUpperInvariant();
        }

        protected void AddTag(string text, Color? backgroundColor = null, Color? textColor = null, string iconPath = null, Color? iconColor = null) {
            tags.Add(new Tag(tagAsset.CloneTree(), text, backgroundColor, textColor, iconPath, iconColor).Root);
        }

        protected void AddAttribute(ApiBaseFormatter formattedValue, string vectorIconPath) {
            // Values the formatter marks as hidden add nothing, so the attribute row holds only
            // the values that apply.
            if (!formattedValue.ShouldShow) {
                return;
            }
            Attribute attribute =new Attribute(
                attributeAsset.CloneTree(),
                formattedValue.GetFormattedValue(),
                vectorIconPath,
                formattedValue.TextColor);

            attribute.Root.style.marginRight = 20;
            attributes.Add(attribute.Root);
        }
    }
}
