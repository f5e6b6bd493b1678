/*
 * Shows a full-screen completion overlay that plays one timed sequence after it starts. First the
 * title, subtitle and optional badge appear large at the centre, then they slide up and shrink. Up
 * to eight rewards then fade in one by one, and last the continue button fades in and becomes
 * clickable. Callers fill the overlay through the Set and Add methods, and each of them flags a
 * relayout. LayoutChildren fits the content block to the screen and places children according to
 * animationState, which the Animate coroutine sets to Finished at the end of its fixed waits.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.Utils;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.CompletionScreen
{
    public class CompletionOverlayScreen : OverlayScreenWithNavigation, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Appear lasts 1 s and the text then rests 1 s at the centre, so AnimateLabels begins 2 s
        /// after the first frame.
        /// </summary>
        private const float AppearAnimationDuration = 1f;
        private const float TextStillAtCenterDuration = 1f;
        private const float TextAnimationDuration = 1f;
        private const float RewardAnimationDuration = 0.5f;
        protected const float ButtonAnimationDuration = 1f;
        
        // Time gap between animation steps
        private const float BetweenAnimationsDelay = 0.2f;
        /// <summary>
        /// Fraction of a full turn per second: Update multiplies it by -360, giving -3.6 degrees
        /// per second, or one clockwise revolution every 100 s.
        /// </summary>
        private const float BackgroundRotationsPerSecond = 0.01f;
        
        private const float RewardsVerticalOffset = 48f;
        private const float MessageVerticalOffset = 52f;
        private const float BadgeHorizontalSpacing = 16f;
        private const float BadgeVerticalSpacing = 24f;
        private const float BadgeSize = 80f;
        protected const float Inset = 80f;
        
        /// <summary>
        /// Added twice to the content height as spare room around the stacked parts.
        /// </summary>
        private const float MinimalSpace = 80;
        /// <summary>
        /// Auto-sizing bounds for the title; AnimateLabels shrinks the title box by 120/220, about
        /// 0.545, and then fixes the font at the minimum.
        /// </summary>
        private const float MessageInitialFontSize = 220f;
        private const float MessageFinalFontSize = 120f;
        /// <summary>
        /// Together they cap the rewards at 4 × 2 = 8; CreateRewardView drops any beyond that.
        /// </summary>
        private const int MaxRewardsInRow = 4;
        private const int MaxRewardRows = 2;
        /// <summary>
        /// Vertical gap in pixels between the two reward rows, also added to the rewards box
        /// height.
        /// </summary>
        private const int RewardsRowOffset = 20;
        
        /// <summary>
        /// Reward views in the order they were added; the index decides the row (0-3 first, 4-7
        /// second), the column and the fade-in order.
        /// </summary>
        private List<RewardView> Rewards { get; set; } = new();
        
        protected UICachedRawImageView badge;
        protected UIRawImage backgroundEffect;
        private UIRect content;
        private UIRect rewardsBox;
        
        /// <summary>
        /// Stays NotStarted until Animate ends and sets Finished; LayoutChildren checks only for
        /// Finished to choose final positions over centred ones.
        /// </summary>
        protected AnimationState animationState = AnimationState.NotStarted;
        
        protected UILabel titleLabel;
        private UILabel subTitleLabel;
        private SimpleButton continueButton;

        protected override void Initialize()
        {
            base.Initialize();

            // Starts fully transparent; AppearAnimation fades the overlay to 1.
            Alpha = 0f;
            CloseOnClick = false;
            BackgroundColor = Colors.Design3.Background.OverlayDialog;

            content = UIRect.Create<UIRect>(transform, "content");
            content.RectTransform.pivot = new Vector2(0.5f, 0.5f);
            
            // Rewards are parented to this box, which LayoutChildren sizes from the first reward
            // and the row count.
            rewardsBox = UIRect.Create<UIRect>(content.transform, "rewardsBox");

            CreateBackgroundEffect();

            CreateBadge();

            subTitleLabel = LabelFactory.Design3.Create(content.transform, "subTitleLabel",
                LabelStyles.Display48.With(alignment: TextAnchor.LowerLeft), Colors.Design3.Text.Default);
            subTitleLabel.OverflowMode = TextOverflowModes.Ellipsis;
            
            CreateTitleLabel();

            // The default action only closes the overlay; SetAction can replace it.
            CreateButton(I18n.Get("CompletionScreenContinueLabel"), Close);

            NeedsLayoutChildren = true;
        }

        protected override void Start()
        {
            base.Start();
            // Rewards are faded in only by this sequence, so they need to be added before it
            // reaches the rewards step; any added later stay at alpha 0.
            StartCoroutine(Animate());
        }

        protected override void Update()
        {
            base.Update();
            // Spins the background around its own centre at a frame-rate independent speed; the
            // negative angle turns it clockwise.
            backgroundEffect.transform.Rotate(new Vector3(0f, 0f, Time.deltaTime * BackgroundRotationsPerSecond * -360f), Space.Self);
        }

        protected override void InnerNavigation(UINavigation navigation)
        {
            // The continue button is the only navigation target and gets focus by default.
            navigation.Default = navigation.Add(continueButton.ButtonComponent);
        }

        private void CreateBackgroundEffect()
        {
            backgroundEffect = UIRect.Create<UIRawImage>(transform, "backgroundEffect");
            backgroundEffect.Texture = Resources.Load<Texture2D>("Images/Design3/CompletionScreen/background-effect");
            // A centre pivot means Position = Size * 0.5 in LayoutChildren puts the effect at the
            // screen centre, and the spin turns it about its middle.
            backgroundEffect.RectTransform.pivot = new Vector2(0.5f, 0.5f);
        }

        private void CreateBadge()
        {
            badge = UIRect.Create<UICachedRawImageView>(content.transform, "badge");
            badge.Size = new Vector2(BadgeSize, BadgeSize);
            badge.Texture = Resources.Load<Texture2D>("Images/Design3/Tiles/image-challenge-placehoder");
            // Hidden until SetBadge or SetIconBadge activates it; badge.Active also widens the
            // content and shifts the subtitle in LayoutChildren.
            badge.Hidden = true;
        }

        protected virtual void CreateTitleLabel()
        {
            titleLabel = LabelFactory.Design3.Create(content.transform, "titleLabel", LabelStyles.Display220,
                Colors.Design3.Text.Accent);
            // Auto-sizing fits a long title between 120 and 220 points while it sits large at the
            // centre; the top-centre pivot keeps its top edge fixed when AnimateLabels shrinks it.
            titleLabel.EnableAutoSizing = true;
            titleLabel.FontSizeMax = MessageInitialFontSize;
            titleLabel.FontSizeMin = MessageFinalFontSize;
            titleLabel.RectTransform.pivot = new Vector2(0.5f, 1f);
            titleLabel.OverflowMode = TextOverflowModes.Ellipsis;
        }

        private void CreateButton(string text, Action action)
        {
            continueButton = ButtonFactory.Design3.Create(content.transform, "continueButton",
                ButtonStyles.Accent.XLarge, text, null, true, () =>
                {
                    action?.Invoke();
                });
            // Starts invisible and disabled; AnimateButton enables it only after its fade-in
            // completes, so it cannot be pressed during the sequence.
            continueButton.MinWidth = 95f;
            continueButton.Alpha = 0f;
            continueButton.Label.OverflowMode = TextOverflowModes.Ellipsis;
            continueButton.Interactable = false;
        }

        public void SetAction(string text, Action action)
        {
            continueButton.Text = text;
            // Replaces the default action: the overlay closes first, then the caller's action
            // runs, which may be null.
            continueButton.Action = () =>
            {
                Close();
                action?.Invoke();
            };
        }

        private void CreateRewardView(string goName, string text, Color textColor, LabelStyle style, string iconPath = null, string imageUrl = null)
        {
            // Rewards beyond the eighth are dropped without notice, so the layout never needs a
            // third row.
            if (MaxRewardsInRow * MaxRewardRows <= Rewards.Count)
                return;

            var rewardView = UIRect.Create<RewardView>(rewardsBox.transform, goName);
            // A local sprite path wins over a remote image URL; AddPartReward passes a placeholder
            // path only when the URL is null.
            if (!string.IsNullOrEmpty(iconPath))
                rewardView.Set(text, Resources.Load<Sprite>(iconPath));
            else
                rewardView.Set(text, imageUrl);
            
            LabelFactory.Design3.Style(rewardView.Label, style, textColor);
            // Trimmed to its content so Width and Height are real sizes; LayoutChildren and
            // GetRewardCenterXOffset read them for spacing.
            rewardView.TrimSize();
            rewardView.Alpha = 0f;
            // Left-middle pivot; AnimateReward moves the reward's Y to its row's centre line.
            rewardView.RectTransform.pivot = new Vector2(0f, 0.5f);

            Rewards.Add(rewardView);
            NeedsLayoutChildren = true;
        }

        public void AddCoinsReward(int? amount)
        {
            // Null and zero are skipped; any other value gets a leading plus, so 250 becomes
            // "+250".
            if (amount == null || amount == 0) return;
            
            CreateRewardView("coinsView", "+" + amount.Value, Colors.Design3.NonContextual.JonquilYellow.Default, LabelStyles.Text64ExtraBold.With(alignment: TextAnchor.MiddleCenter), "Images/Design3/icon-coin-big");
        }

        public void AddExperienceReward(int? amount)
        {
            if (amount == null || amount == 0) return;
            
            CreateRewardView("expView", "+" + amount.Value, Colors.Design3.NonContextual.Eucalyptus.Default, LabelStyles.Text64ExtraBold.With(alignment: TextAnchor.MiddleCenter), "Images/Design3/icon-xp-big");
        }

        public void AddIconReward(string title, string iconPath)
        {
            // Skipped only when both title and icon path are missing; either one alone still
            // creates a reward.
            if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(iconPath))
                return;
            
            CreateRewardView("rewardView", title, Colors.Design3.Text.Default, LabelStyles.Display48.With(alignment: TextAnchor.MiddleCenter), iconPath);
        }
        
        public void AddPartReward(string title, string partImageUrl, string partCategory)
        {
            // A category placeholder is looked up only when no URL is given; unknown categories
            // give null, and the reward is skipped when title, URL and placeholder are all empty.
            var placeholder = partImageUrl == null ? GetPlaceholderPathByCategory(partCategory) : null;
            
            if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(partImageUrl) && string.IsNullOrEmpty(placeholder))
                return;
            
            CreateRewardView("rewardView", title, Colors.Design3.Text.Default, LabelStyles.Display48.With(alignment: TextAnchor.MiddleCenter), placeholder, partImageUrl);
        }

        private string GetPlaceholderPathByCategory(string category)
        {
            // Maps a part category to a local placeholder image path; any other value, including
            // null, gives null.
            return category switch
            {
                "jersey" => "Images/Design3/CompletionScreen/jersey-placeholder",
                "frame" => "Images/Design3/CompletionScreen/frame-placeholder",
                "wheels" => "Images/Design3/CompletionScreen/wheelset-placeholder",
                _ => null
            };
        }

        public void SetSubTitle(string subtitle)
        {
            // Null or empty input leaves the current text unchanged and triggers no relayout;
            // SetTitle, SetBadge and SetIconBadge follow the same rule.
            if (string.IsNullOrEmpty(subtitle))
                return;

            subTitleLabel.Text = subtitle;
            NeedsLayoutChildren = true;
        }

        public void SetTitle(string title)
        {
            if (string.IsNullOrEmpty(title))
                return;

            titleLabel.Text = title;
            NeedsLayoutChildren = true;
        }

        public void SetBadge(string url)
        {
            if (string.IsNullOrEmpty(url))
                return;

            badge.Url = url;
            badge.Active = true;
            NeedsLayoutChildren = true;
        }
        
        public void SetIconBadge(string iconPath)
        {
            if (string.IsNullOrEmpty(iconPath))
                return;

            // Clears any URL from an earlier SetBadge so the view is no longer set to a remote
            // image while it shows the local texture.
            badge.Url = null;
            badge.Texture = Resources.Load<Texture2D>(iconPath);
            badge.Active = true;
            NeedsLayoutChildren = true;
        }

        protected virtual IEnumerator Animate()
        {
            // Requests layout and waits one frame, so positions and the content scale exist before
            // AppearAnimation reads them.
            NeedsLayoutChildren = true;
            yield return null;
            
            AppearAnimation();
            
            yield return new WaitForSeconds(AppearAnimationDuration + TextStillAtCenterDuration);

            AnimateLabels();
            
            yield return new WaitForSeconds(TextAnimationDuration + BetweenAnimationsDelay);

            StartCoroutine(AnimateRewards());
            // Matches AnimateRewards: each reward takes 0.5 s and each gap 0.2 s. Three rewards
            // give 1.5 + 0.4 = 1.9 s, or 2.1 s with the trailing delay; zero rewards give -0.2 +
            // 0.2 = 0 s, so the button follows at once.
            var rewardsDuration = Rewards.Count * RewardAnimationDuration + (Rewards.Count - 1) * BetweenAnimationsDelay;

            yield return new WaitForSeconds(rewardsDuration + BetweenAnimationsDelay);
            
            AnimateButton();
            
            yield return new WaitForSeconds(ButtonAnimationDuration);

            // Switching state and relaying out lets AnimationFinishedLayout keep the moved labels
            // where the animation left them on later resizes.
            animationState = AnimationState.Finished;
            NeedsLayoutChildren = true;
        }

        protected void AppearAnimation()
        {
            // The scale that LayoutChildren set to fit the screen is the target. Content starts at
            // double that and the background at 2, and both ease back over 1 s while the overlay
            // fades in.
            var contentScale = content.Scale;
            
            content.Scale *= 2f;
            backgroundEffect.Scale = Vector2.one * 2f;
            SetAlphaAnimated(1f, AppearAnimationDuration);
            content.SetScaleAnimated(contentScale, AppearAnimationDuration);
            backgroundEffect.SetScaleAnimated(Vector2.one, AppearAnimationDuration);
        }

        protected void AnimateButton()
        {
            continueButton.SetAlphaAnimated(1f, ButtonAnimationDuration, () =>
            {
                continueButton.Interactable = true;
            });
        }

        private IEnumerator AnimateRewards()
        {
            // Starts each reward's fade and slide, waiting 0.7 s between starts but not after the
            // last one.
            for (var i = 0; i < Rewards.Count; i++)
            {
                AnimateReward(Rewards[i], i);
                if (i < Rewards.Count - 1)
                    yield return new WaitForSeconds(RewardAnimationDuration + BetweenAnimationsDelay);
            }
        }

        private void AnimateReward(RewardView reward, int rewardIndex)
        {
            // Target Y for the reward's centre line: first-row rewards (index 0-3) end half a
            // reward below the box top, and second-row ones one and a half rewards plus the
            // 20-pixel gap below it; for a reward 100 high that is 50 and 170.
            var rewardTopOffset = rewardIndex < MaxRewardsInRow
                ? 0  + reward.Height * 0.5f
                : reward.Height * 1.5f + RewardsRowOffset;
            reward.SetPositionAnimated(new Vector2(reward.Position.x, rewardTopOffset), RewardAnimationDuration);
            reward.SetAlphaAnimated(1f, RewardAnimationDuration);
        }

        private void AnimateLabels()
        {
            // The badge moves to y 80 and the subtitle to 80 + (80 - 70) / 2 = 85, using the
            // 70-pixel subtitle height from LayoutChildren. The title top goes to 80 + 80 + 24 =
            // 184, the same spot AnimationFinishedLayout gives it.
            var newBadgePosition = new Vector2(badge.Left, Inset);
            
            var newSubTitleLabelYOffset = Inset + (Inset - subTitleLabel.Height) * 0.5f;

            var newSubTitleLabelPosition = new Vector2(subTitleLabel.Left, newSubTitleLabelYOffset);

            var newMessageLabelPosition = new Vector2(titleLabel.CenterX, Inset + BadgeSize + BadgeVerticalSpacing);
            
            // The title box shrinks by the font ratio, e.g. 120 / 220 ≈ 0.545, so it narrows in
            // step with the auto-sized text.
            var titleFontSizeRatio = titleLabel.FontSizeMin / titleLabel.FontSizeMax;
            
            subTitleLabel.SetPositionAnimated(newSubTitleLabelPosition, TextAnimationDuration); 
            
            badge.SetPositionAnimated(newBadgePosition, TextAnimationDuration);
            
            
            titleLabel.SetPositionAnimated(newMessageLabelPosition, TextAnimationDuration);
            titleLabel.SetSizeAnimated(titleLabel.Size * titleFontSizeRatio, TextAnimationDuration, () =>
            {
                // After the shrink the font is fixed at 120 and the box trimmed, then clamped to
                // keep an 80-pixel margin on each side of the overlay.
                titleLabel.EnableAutoSizing = false;
                titleLabel.FontSize = titleLabel.FontSizeMin;
                titleLabel.TrimSize();
                titleLabel.Width = Mathf.Min(titleLabel.Width, Width - Inset * 2);
            });
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // First sibling, so the spinning effect draws behind all other children.
            backgroundEffect.SetAsFirstSibling();
            
            // A square as wide as the screen diagonal still covers the whole screen at any
            // rotation angle; for 1920 × 1080 it is about 2203 pixels.
            var diagonal = Mathf.Sqrt(Width * Width + Height * Height);

            backgroundEffect.Size = Vector2.one * diagonal;
            backgroundEffect.Position = Size * 0.5f;
            
            continueButton.MaxWidth = Width * 0.5f;
            continueButton.SetPreferredSize();
            // Fixed 70-pixel height before the width is trimmed; AnimateLabels relies on this
            // value when it centres the subtitle in the inset band.
            subTitleLabel.Height = 70f;
            
            subTitleLabel.TrimWidth();
            subTitleLabel.Width = Mathf.Min(subTitleLabel.Width, Width - Inset * 2);

            titleLabel.TrimSize();

            if (Rewards.Count > 0)
            {
                // One row for up to four rewards, else two, each as tall as the first reward, plus
                // the 20-pixel row gap; the width is at least the overlay width.
                rewardsBox.Height = Rewards[0].Height * (Rewards.Count <= MaxRewardsInRow ? 1 : MaxRewardRows) + RewardsRowOffset;
                rewardsBox.Width = Mathf.Max(MathF.Min(Rewards.Count, MaxRewardsInRow) * Rewards[0].Width, Width);
            }
            
            // Height of the stacked parts: badge, gap, title at its final font size, rewards,
            // button, both insets and both spare spaces.
            content.Height = BadgeSize + BadgeVerticalSpacing + MessageFinalFontSize + rewardsBox.Height + continueButton.Height + Inset * 2 + MinimalSpace * 2;
            content.Width = Mathf.Max(rewardsBox.Width, titleLabel.Width, subTitleLabel.Width + (badge.Active ? badge.Width + BadgeHorizontalSpacing : 0f));

            // When the screen is too small in either direction, content is scaled uniformly by the
            // smaller ratio; content 1000 high on an 800-high screen with width to spare gives
            // 0.8. Otherwise it stays at scale 1 and stretches to the screen height.
            if (Height < content.Height || Width < content.Width)
            {
                var scale = Mathf.Min(Width / content.Width, Height / content.Height);
                content.Scale = Vector2.one * scale;
            }
            else
            {
                content.Scale = Vector3.one;
                content.Height = Height;
            }

            content.CenterX = Width * 0.5f;
            content.CenterY = Height * 0.5f;
            
            titleLabel.CenterX = content.Width * 0.5f;

            rewardsBox.CenterX = content.Width * 0.5f;
            rewardsBox.CenterY = content.Height * 0.5f + RewardsVerticalOffset;

            for (var i = 0; i < Rewards.Count; i++)
            {
                // Spreads the rewards around the box centre using GetRewardCenterXOffset.
                Rewards[i].CenterX = rewardsBox.CenterX + GetRewardCenterXOffset(i);
            }

            if (animationState == AnimationState.Finished)
            {
                AnimationFinishedLayout();
            }
            else
            {
                // During the sequence the title sits 52 pixels below the content centre, with the
                // badge and subtitle row just above it.
                titleLabel.CenterY = content.Height * 0.5f + MessageVerticalOffset;

                badge.Bottom = titleLabel.Top - BadgeVerticalSpacing;
                
                subTitleLabel.CenterY = badge.CenterY;
            }

            // Badge and subtitle are centred as a pair: with content 1000 wide and an 80-wide
            // badge, the subtitle centre is (1000 + 80 + 16) / 2 = 548 and the badge ends 16
            // pixels left of the subtitle, which puts the pair's midpoint at 500.
            if (badge.Active)
            {
                badge.CenterY = subTitleLabel.CenterY;
                subTitleLabel.CenterX = (content.Width + badge.Width + BadgeHorizontalSpacing) * 0.5f;
                badge.Right = subTitleLabel.Left - BadgeHorizontalSpacing;
            }
            else
            {
                subTitleLabel.CenterX = content.Width * 0.5f;
            }
            
            // The button bottom keeps an 80-pixel inset from the content's bottom edge.
            continueButton.Bottom = content.Height - Inset;
            continueButton.CenterX = content.Width * 0.5f;
        }

        protected virtual void AnimationFinishedLayout()
        {
            // Reapplies the clamp the title got when its shrink finished, since LayoutChildren
            // trimmed it again; the title top then lands at 80 + 80 + 24 = 184, matching
            // AnimateLabels.
            titleLabel.TrimSize();
            titleLabel.Width = Mathf.Min(titleLabel.Width, Width - Inset * 2);

            badge.Top = Inset;
            subTitleLabel.CenterY = badge.CenterY;
            titleLabel.Top = badge.Bottom + BadgeVerticalSpacing;
        }

        /// <summary>
        /// Spreads a row's rewards evenly around zero using each reward's own width: three rewards
        /// 100 wide at indexes 0, 1 and 2 get -100, 0 and 100. Second-row indexes start again at 0
        /// and count only rewards past the fourth.
        /// </summary>
        public float GetRewardCenterXOffset(int rewardIndex)    //Calculate the offset of the reward's pivot relative to the center of the preceding collection of rewards 
        {
            var firstRow = rewardIndex < MaxRewardsInRow; //Whether the reward is in first row of rewards
            var offsetIndex = firstRow ? rewardIndex : rewardIndex - MaxRewardsInRow;    // Index of the reward relative to the start of its row
            
            var rewardsCount = firstRow ? Mathf.Min(Rewards.Count, MaxRewardsInRow) : (Rewards.Count - MaxRewardsInRow);    //Total number of rewards in the row  
        
            var rewardWidth = Rewards[rewardIndex].Width;
            return offsetIndex * rewardWidth - (rewardsCount - 1) / 2f * rewardWidth ;
        }

        protected enum AnimationState
        {
            NotStarted,
            Running,
            Finished
        }
    }
}
