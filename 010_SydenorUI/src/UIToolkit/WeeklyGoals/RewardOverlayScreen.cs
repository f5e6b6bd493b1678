/*
 * Shows a reward overlay that presents one reward at a time: coins, XP or an item with a remote
 * image. LoadViews resolves every element and starts a timed background animation, so a caller
 * must let it run before calling SetCoins, SetXp or SetItem, which dereference those fields. Each
 * setter shows its own reward block, hides the other two and stores the callback that Close runs
 * after the base close. Escape and the continue button both route through Close.
 */
using System;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.WeeklyGoals {
    public class RewardOverlayScreen : UitkScreen, IScaling<DashboardScaling> {
        private const string PreparationClassName = "preparation";
        private const string PresentationClassName = "presentation";

        private const string ScreenAnalyticName = "goals-overlay-screen";

        // Views
        private VisualElement background;
        private Label header;
        private Button continueButton;
        private VisualElement coinReward;
        private Label coinRewardValue;
        private VisualElement xpReward;
        private Label xpRewardValue;
        private VisualElement itemReward;
        private BasicRemoteImage itemRewardImage;
        private Label itemRewardValue;

        private Action onCloseAction;
        public override string AnalyticName => ScreenAnalyticName;

        /// <summary>
        /// The layout scales against a reference resolution no smaller than 1200 by 580.
        /// </summary>
        Vector2Int? IScaling.MinimumReferenceResolution => new Vector2Int(1200, 580);

        public override void OnEscape() => Close();

        protected override void Awake() {
            base.Awake();
            IsOverlayScreen = true;
        }

        /// <summary>
        /// The base close runs first, so the stored callback fires after the screen has begun
        /// closing; a null callback is skipped.
        /// </summary>
        public override void Close() {
            base.Close();
            onCloseAction?.Invoke();
        }

        /// <summary>
        /// AssertQ lookups resolve by element name, with the reward values scoped to their own
        /// reward container, so each "Value" label is distinct.
        /// </summary>
        protected override void LoadViews() {
            base.LoadViews();

            background = root.AssertQ("ScreenBackground");
            header = root.AssertQ<Label>("Header");
            continueButton = root.AssertQ<Button>("ContinueButton");
            continueButton.Clicked(Close);

            var rewards = root.AssertQ("Rewards");
            coinReward = rewards.AssertQ("CoinReward");
            coinRewardValue = coinReward.AssertQ<Label>("Value");

            xpReward = rewards.AssertQ("XpReward");
            xpRewardValue = xpReward.AssertQ<Label>("Value");

            itemReward = rewards.AssertQ("ItemReward");
            itemRewardImage = itemReward.AssertQ<BasicRemoteImage>("Image");
            itemRewardValue = itemReward.AssertQ<Label>("Value");

            //Set initial state class to ensure correct behavior
            background.RemoveFromClassList(PresentationClassName);
            // The background starts in the preparation state, drops it at 200 ms, and gains the
            // presentation class at 1700 ms, giving the style sheet two distinct transition steps.
            background.AddToClassList(PreparationClassName);
            background.schedule.Execute(() => {
                background.RemoveFromClassList(PreparationClassName);
            }).ExecuteLater(200);
            background.schedule.Execute(() => {
                //Slight longer delay so that the Unity background has a chance to fade out a bit, otherwise this may be jarring
                background.AddToClassList(PresentationClassName);
            }).ExecuteLater(1700);
        }

        /// <summary>
        /// Replaces any earlier close callback. With coins 50 the block shows "+50"; with the
        /// default 0 it is hidden, although its text is still set to "+0".
        /// </summary>
        public void SetCoins(string title, int coins = 0, Action onClose = null) {
            onCloseAction = onClose;
            header.text = title.ToUpper();
            
            coinReward.SetDisplay(coins > 0);
            coinRewardValue.text = $"+{coins}";
            
            xpReward.SetDisplay(false);
            itemReward.SetDisplay(false);
        }

        /// <summary>
        /// Mirrors SetCoins for XP: xp 0 hides the XP block, and the coin and item blocks are
        /// always hidden.
        /// </summary>
        public void SetXp(string title, int xp = 0, Action onClose = null) {
            onCloseAction = onClose;
            header.text = title.ToUpper();
            
            xpReward.SetDisplay(xp > 0);
            xpRewardValue.text = $"+{xp}";
            
            coinReward.SetDisplay(false);
            itemReward.SetDisplay(false);
        }

        /// <summary>
        /// Unlike the numeric setters, the item block is shown unconditionally, whatever the URL or
        /// title.
        /// </summary>
        public void SetItem(string title, string itemImageUrl = null, string itemTitle = null, Action onClose = null) {
            header.text = title.ToUpper();
            onCloseAction = onClose;

            itemReward.SetDisplay(true);
            itemRewardImage.Url = itemImageUrl;
            itemRewardValue.text = itemTitle;
            
            coinReward.SetDisplay(false);
            xpReward.SetDisplay(false);
        }

        /// <summary>
        /// Controller focus starts on the continue button, the only interactive element.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation) {
            navigation.Default = continueButton;
        }
    }
}
