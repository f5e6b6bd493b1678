/*
 * A full-screen overlay that announces a completion with a title, an optional subtitle and badge,
 * and up to eight reward tiles, which it reveals in a timed sequence before enabling a continue
 * button. LoadViews looks up the elements, turns the sample part tile into a template and hides
 * the reward area. A caller then fills content through Set or the protected Add and Set methods,
 * which append to the shared rewards list. Scheduled callbacks drop the preparation class after
 * 200 ms and start the presentation at 1700 ms; the presentation staggers reward reveals and shows
 * the button last. A companion static class mirrors the screen as a dialog in a companion app and
 * ties the two together so that closing either closes the other.
 */
using Caliburn.Micro;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.CompApp;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.Notification.PopUp;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.CompletionScreen
{
    public class CompletionOverlayScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private const string PreparationClassName = "preparation";
        private const string PresentationClassName = "presentation";
        private const string TwoRowsClassName = "rewards--two-rows";
        private const string RewardClassName = "reward";
        private const string RewardHiddenClassName = "reward--hidden";
        private const string ButtonVisibleClassName = "button--visible";
        
        private const string JerseyPlaceholderPath = "Images/Design3/CompletionScreen/jersey-placeholder";
        private const string FramePlaceholderPath = "Images/Design3/CompletionScreen/frame-placeholder";
        private const string WheelsetPlaceholderPath = "Images/Design3/CompletionScreen/wheelset-placeholder";

        private const int MaxRewardsInRow = 4;
        /// <summary>
        /// At most eight tiles are kept; a fifth tile switches the layout to two rows.
        /// </summary>
        private const int MaxRewards = MaxRewardsInRow + MaxRewardsInRow; // Two rows max
        private const float SingleRowTargetHeight = 400;
        private const float TwoRowsTargetHeight = 820;
        private const long PreparationDuration = 200;
        /// <summary>
        /// StartPresentation reads the rewards list when this delay expires, so content must be
        /// added before then for its tiles to take part in the staggered reveal.
        /// </summary>
        private const long PresentationDelay = 200 + 1500;
        private const long FirstRewardDelay = 500;
        private const long RewardRevealInterval = 300;

        public override string AnalyticName => "completion-overlay-screen";
        
        Vector2Int? IScaling.MinimumReferenceResolution => new Vector2Int(1200, 580);

        public event System.Action Closed;
        
        private VisualElement background;
        
        private VisualElement subtitle;
        private BasicRemoteImage subtitleBadge;
        private Label subtitleLabel;
        private Label titleLabel;
        private VisualElement rewardBox;
        private ScaledHeightContainer rewardContainer;
        private VisualElement rewardList;
        private VisualElement coinReward;
        private Label coinRewardValue;
        private VisualElement xpReward;
        private Label xpRewardValue;
        private VisualTreeAsset partRewardAsset;
        private VisualElement buttonBox;
        private Button continueButton;
        private System.Action buttonAction;
        
        /// <summary>
        /// Tiles in the order they were added, which is also the reveal order; the coin and XP
        /// tiles are elements from the layout, while part tiles are new clones.
        /// </summary>
        private readonly System.Collections.Generic.List<VisualElement> rewards = new System.Collections.Generic.List<VisualElement>();

        private bool closed;

        public override void OnEscape()
        {
            Close();
        }

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
        }

        public override void Close()
        {
            base.Close();

            // base.Close runs on every call, but the flag lets Closed fire at most once, even when
            // both OnEscape and the button close the screen.
            if (closed)
            {
                return;
            }

            closed = true;
            Closed?.Invoke();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            background = root.AssertQ("ScreenBackground");
 
            var header = root.AssertQ("Header");

            subtitle = header.AssertQ("Subtitle");
            subtitleBadge = subtitle.AssertQ<BasicRemoteImage>("Badge");
            subtitleLabel = subtitle.AssertQ<Label>("Label");
            titleLabel = header.AssertQ<Label>("Title");
            rewardBox = root.AssertQ("RewardBox");
            rewardContainer = rewardBox.AssertQ<ScaledHeightContainer>("Rewards");
            rewardList = rewardContainer.AssertQ("RewardList");

            coinReward = rewardList.AssertQ("CoinReward");
            coinRewardValue = coinReward.AssertQ<Label>("Value");
            
            xpReward = rewardList.AssertQ("XpReward");
            xpRewardValue = xpReward.AssertQ<Label>("Value");
            
            // The sample part tile in the layout serves only as a template: its tree asset is kept
            // for cloning and the element itself is removed from the list.
            var partReward = rewardList.AssertQ("PartReward");
            partRewardAsset = partReward.GetTemplate();
            partReward.RemoveFromHierarchy();

            // Coin, XP and the whole reward box stay hidden until AddReward shows them.
            coinReward.SetDisplay(false);
            xpReward.SetDisplay(false);
            rewardBox.SetDisplay(false);

            buttonBox = root.AssertQ("Button");
            continueButton = buttonBox.AssertQ<Button>("ContinueButton");
            continueButton.Clicked(OnContinueClicked);
            // The button stays disabled until ShowButton runs after the last reveal.
            continueButton.SetEnabled(false);
            
            background.RemoveFromClassList(PresentationClassName);
            background.AddToClassList(PreparationClassName);

            // The preparation class is removed at 200 ms, and the presentation class is added at
            // 1700 ms; both timers run on the background element's scheduler.
            background.schedule.Execute(() =>
            {
                background.RemoveFromClassList(PreparationClassName);
            }).ExecuteLater(PreparationDuration);
            
            background.schedule.Execute(StartPresentation).ExecuteLater(PresentationDelay);
        }

        /// <summary>
        /// Parts with neither a title nor an image URL are dropped later by AddPartReward; continue
        /// runs the primary button's Action and passes its result to AsyncCall.
        /// </summary>
        public void Set(PopUpViewModel viewModel)
        {
            SetTexts(viewModel.Title, viewModel.SubTitle);
            SetBadge(viewModel.ImageUrl);

            AddCoinsReward(viewModel.Coins);
            AddExperienceReward(viewModel.Experience);

            if (viewModel.Parts != null)
            {
                foreach (var part in viewModel.Parts)
                {
                    AddPartReward(part.Title, part.PromoImageUrl, part.Category);
                }
            }

            var button = viewModel.PrimaryButton;
            
            if (button != null)
            {
                SetAction(button.Text, () => button.Action.Invoke().AsyncCall());
            }
        }

        protected void SetTexts(string title, string subtitleText)
        {
            if (!string.IsNullOrEmpty(title))
            {
                // An empty title leaves the layout's default title in place; otherwise bindingPath
                // is cleared before the explicit upper-case text is set.
                titleLabel.bindingPath = null;
                titleLabel.text = title.ToUpper();
            }
            
            // A null or empty subtitle hides only the label; UpdateSubtitleDisplay hides the whole
            // subtitle row only when the badge URL is empty as well.
            subtitleLabel.text = subtitleText?.ToUpper();
            subtitleLabel.SetDisplay(!string.IsNullOrEmpty(subtitleText));

            UpdateSubtitleDisplay();
        }

        protected void SetBadge(string url)
        {
            // The badge is hidden for a null or empty URL, and the subtitle row is then rechecked
            // with it.
            subtitleBadge.SetDisplay(!string.IsNullOrEmpty(url));
            subtitleBadge.Url = url;

            UpdateSubtitleDisplay();
        }

        protected void AddCoinsReward(int? amount)
        {
            // Null or non-positive amounts add no tile; 250 is shown as "+250".
            if (amount == null || amount.Value <= 0)
            {
                return;
            }

            coinRewardValue.text = $"+{amount}";

            AddReward(coinReward);
        }

        protected void AddExperienceReward(int? amount)
        {
            if (amount == null || amount.Value <= 0)
            {
                return;
            }

            xpRewardValue.text = $"+{amount}";

            AddReward(xpReward);
        }

        protected void AddPartReward(string title, string imageUrl, string category)
        {
            // A part is skipped only when both title and image URL are empty; otherwise a fresh
            // tile is cloned, using a category placeholder as its default image when one exists.
            if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(imageUrl))
            {
                return;
            }

            var reward = partRewardAsset.CloneTree();
            var image = reward.AssertQ<BasicRemoteImage>("Image");
            var placeholderPath = GetPlaceholderPathByCategory(category);
            
            if (placeholderPath != null)
            {
                image.DefaultImage = Resources.Load<Texture2D>(placeholderPath);
            }

            image.Url = imageUrl;

            reward.AssertQ<Label>("Title").text = title?.ToUpper();

            AddReward(reward);
        }

        protected void SetAction(string text, System.Action action)
        {
            if (!string.IsNullOrEmpty(text))
            {
                continueButton.bindingPath = null;
                continueButton.text = text.ToUpper();
            }

            buttonAction = action;
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = continueButton;
        }

        private void AddReward(VisualElement reward)
        {
            // Once eight tiles are held, further rewards are dropped without error.
            if (rewards.Count >= MaxRewards)
            {
                return;
            }

            // The coin and XP tiles already sit in rewardList, so only cloned part tiles need to
            // be added.
            if (reward.parent != rewardList)
            {
                rewardList.Add(reward);
            }

            reward.AddToClassList(RewardClassName);
            reward.AddToClassList(RewardHiddenClassName);
            reward.SetDisplay(true);

            rewards.Add(reward);

            // Example: coins, XP and three parts bring the count to 5, which is over 4, so the box
            // gets the two-row class and an 820 target height.
            var twoRows = rewards.Count > MaxRewardsInRow;

            rewardBox.EnableInClassList(TwoRowsClassName, twoRows);
            rewardContainer.TargetHeight = twoRows ? TwoRowsTargetHeight : SingleRowTargetHeight;
            
            rewardBox.SetDisplay(true);
        }

        private void StartPresentation()
        {
            background.AddToClassList(PresentationClassName);

            // Each tile loses the hidden class 500 + 300·i ms after the presentation starts: at
            // 500, 800 and 1100 ms for three tiles.
            for (int i = 0; i < rewards.Count; i++)
            {
                var reward = rewards[i];
                
                reward.schedule.Execute(() => reward.RemoveFromClassList(RewardHiddenClassName))
                    .ExecuteLater(FirstRewardDelay + RewardRevealInterval * i);
            }

            // The button appears one interval after the last tile: at 1400 ms with three tiles, or
            // at 500 ms with none.
            buttonBox.schedule.Execute(ShowButton)
                .ExecuteLater(FirstRewardDelay + RewardRevealInterval * rewards.Count);
        }

        private void ShowButton()
        {
            buttonBox.AddToClassList(ButtonVisibleClassName);
            continueButton.SetEnabled(true);

            ReScan();
        }

        private void OnContinueClicked()
        {
            // Close runs before the stored action, so Closed handlers, including the companion
            // dialog close, have fired before the action starts.
            Close();
            
            buttonAction?.Invoke();
        }

        private void UpdateSubtitleDisplay()
        {
            // The row stays visible if either the label text or the badge URL is non-empty.
            subtitle.SetDisplay(!string.IsNullOrEmpty(subtitleLabel.text) || !string.IsNullOrEmpty(subtitleBadge.Url));
        }

        private static string GetPlaceholderPathByCategory(string category)
        {
            // Null or unrecognised categories return null, which leaves the image's existing
            // default untouched.
            switch (category)
            {
                case "jersey":
                    return JerseyPlaceholderPath;

                case "frame":
                    return FramePlaceholderPath;

                case "wheels":
                    return WheelsetPlaceholderPath;

                default:
                    return null;
            }
        }
    }
    
    public static class CompletionScreenCompAppMirror
    {
        private const string CompAppDialogType = "entityCompleted";
        private const string ParagraphBreak = "\n\n";

        /// <summary>
        /// Does nothing when no dialog service is registered. Otherwise, pressing continue in the
        /// dialog closes the screen, and closing the screen closes the dialog by its type key.
        /// </summary>
        public static void Mirror(CompletionOverlayScreen screen, string prominentLine, string secondaryLine,
            int? coins = null, int? experience = null)
        {
            var dialogService = IoC.Get<ICompAppDialogService>();
            if (dialogService == null) return;
            dialogService.Show(Build(prominentLine, secondaryLine, coins, experience, screen.Close));
            screen.Closed += () => dialogService.Close(CompAppDialogType);
        }

        public static CompAppDialog Build(string prominentLine, string secondaryLine, int? coins, int? experience,
            System.Action onAcknowledged)
        {
            // With a prominent line, that line is the title and the secondary line becomes the
            // message; without one, the secondary line is the title and there is no message.
            // Rewards follow after a blank line: "Well done" with 50 XP gives "Well done", a blank
            // line, then the XP label and 50.
            var hasPr = !prominentLine.IsNullOrEmpty();
            var title = hasPr ? prominentLine : secondaryLine;
            var message = hasPr ? secondaryLine : null;
            var rewards = RewardSummary(coins, experience);
            if (!rewards.IsNullOrEmpty())
                message = message.IsNullOrEmpty() ? rewards : message + ParagraphBreak + rewards;
            return CompAppDialog.Confirm(CompAppDialogType)
                .Title(title)
                .Message(message)
                .Button("continue", I18n.Get("CompletionScreenContinueLabel"), style: "primary",
                    onPressed: onAcknowledged)
                .DismissAs("continue");
        }

        /// <summary>
        /// Lists experience before coins, each only when positive, joined by three spaces; returns
        /// null when neither is positive, so Build adds nothing.
        /// </summary>
        private static string RewardSummary(int? coins, int? experience)
        {
            var lines = new System.Collections.Generic.List<string>();
            if (experience is > 0) lines.Add($"{I18n.Get("ActivitySummaryValuesExperience")}: {experience.Value}");
            if (coins is > 0) lines.Add($"{I18n.Get("ActivitySummaryValuesCoins")}: {coins.Value}");
            return lines.Count == 0 ? null : string.Join("   ", lines);
        }
    }
}
