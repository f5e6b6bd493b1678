/*
 * Builds the workout top bar. The sensor status sits at the left; from the right edge inward come
 * the avatar button, career badge and level, coin count and an optional subscription button. A
 * thin activity strip runs along the bottom, and a waiting indicator is also created. The
 * TopBarViewController added in Awake supplies data through SetUser, SetCareer, UpdateCoins and
 * SetSubscriptionButton, each of which flags a layout pass. Avatar bytes come from MediaCache and
 * are replaced when the cache refreshes the same URL. SetNavigation links the buttons into a
 * left-right ring for directional navigation, and the ring is rebuilt whenever the subscription
 * button's visibility changes.
 */
using System;
using System.Text.RegularExpressions;
using Sydenor.Backend.Http;
using Sydenor.Backend.User.Subscription.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Workout.Common.TopBar
{
    public class TopBarView : UIView
    {
        public const int DefaultHeight = 96;
        private SensorsView sensorsView;
        private SimpleButton subscriptionButton;
        private UIButton userButton;
        private UICachedRawImageView careerLevelImage;
        private UILabel careerLevelLabel;
        private CoinsView coinsView;
        private TopBarActivityIndicatorView activityIndicatorView;
        private UINavigation navigation;
        private Node downFromTopBar;
        private TopBarViewController controller;
        private string avatarUrl;
        private UIWaitingIndicatorView startIndicator;
        private string subscriptionButtonLocalizedText;

        protected override void Awake()
        {
            base.Awake();

            // The buttons built in Initialize bind this controller's methods as click handlers, so
            // the controller has to exist by then.
            controller = AddComponent<TopBarViewController>();
            
            // OnDestroy removes this subscription. The handler swaps in the avatar when its cached
            // image is refreshed.
            MediaCache.ItemRefreshed += MediaCache_ItemRefreshed;
        }
        
        protected override void Initialize()
        {
            base.Initialize();

            Height = DefaultHeight;
            BackgroundColor = Colors.Workouts.TopBarBackground;
            
            // Bluetooth Status indicator
            sensorsView = UIRect.Create<SensorsView>(transform);

            // Subscription button
            subscriptionButton = ButtonFactory.Design3.Create(transform, "subscriptionButton", ButtonStyles.Accent.Medium,
                I18n.Dashboard.Get("dashboardSubscriptionBuyNow", true), null, true, controller.ShowSubscription, null);
            // The button stays hidden until SetSubscriptionButton decides from the user's
            // subscription that it should show.
            subscriptionButton.Hidden = true;
            subscriptionButton.name = "subscriptionButton";

            // Coins view
            coinsView = UIRect.Create<CoinsView>(transform);
            coinsView.name = "coinsView";
            coinsView.SetIconLocation(PointsViewBase.IconLocation.Left);
            coinsView.SetStyle(PointsViewBase.StyleType.Normal);

            // Career level image view
            careerLevelImage = UIRect.Create<UICachedRawImageView>(transform);
            careerLevelImage.name = "careerLevelImage";
            careerLevelImage.Size = new Vector2(40f, 40f);
            // Recolors the badge once its image has loaded; it is also called now to set the
            // initial state.
            careerLevelImage.Loaded = UpdateCareerLevelImageColor;
            UpdateCareerLevelImageColor();

            // Career level label
            careerLevelLabel = LabelFactory.Design3.Create(transform, "careerLevelLabel", LabelStyles.Text20Bold,
                Colors.Workouts.White, null);

            //Name Button
            userButton = UIRect.Create<UIButton>(transform, "userButton");
            userButton.BackgroundColor = Colors.Clear;
            userButton.MinWidth = 44;
            userButton.LeftInset = 0;
            userButton.RightInset = 0;
            userButton.Space = 16;
            userButton.Label.Color = Colors.Workouts.White;
            userButton.Label.Font = Fonts.Design3.HeadingPro.DoubleExtraBold700;
            userButton.Label.FontSize = 20;
            userButton.Size = new Vector2(40f, 40f);
            // Using half the 40-unit size as the radius makes the avatar button a circle.
            userButton.SetCornerRadius(userButton.Size.x * 0.5f);
            userButton.OnClick.AddListener(controller.ShowUserProfileScreen);
            userButton.AddComponent<MouseOverPointer>();

            // Activity Indicator
            activityIndicatorView = UIRect.Create<TopBarActivityIndicatorView>(transform);
            // The strip is one unit tall; LayoutChildren pins it to the bar's bottom edge across
            // the full width.
            activityIndicatorView.Height = 1;
            startIndicator = UIRect.Create<UIWaitingIndicatorView>(transform);
            startIndicator.SetTarget(this);
        }

        protected override void Start()
        {
            base.Start();
            // The interaction id is built from the top screen's name at Start time, so it reflects
            // whichever screen was on top when the bar started.
            subscriptionButton.GetAnalytics().Init(SubscriptionButtonGaInteractionId(), "TopBar_SubscriptionButton");
        }

        private IScreen ParentScreen()
        {
            return Screens.TopScreen;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MediaCache.ItemRefreshed -= MediaCache_ItemRefreshed;
        }

        public void Refresh()
        {
            controller.UpdateCareer();
        }

        public void ShowActivityIndicator()
        {
            activityIndicatorView.StartActivity();
        }

        public void HideActivityIndicator()
        {
            activityIndicatorView.StopActivity();
        }

        public void SetUser(string avatarUrl, int coinsAmount)
        {
            this.avatarUrl = avatarUrl;
            if (!string.IsNullOrEmpty(avatarUrl))
            {
                // Uses whatever the cache holds now, and MediaCache_ItemRefreshed replaces it on a
                // later refresh of the stored URL. A null or empty URL leaves the previous avatar
                // in place.
                var data = MediaCache.Get(avatarUrl);
                UpdateUserAvatar(data);
            }

            coinsView.Set(coinsAmount);

            NeedsLayoutChildren = true;
        }

        public void UpdateCoins(int newCoinsAmount)
        {
            coinsView.AnimateChange(newCoinsAmount);
        }

        public void SetCareer(string imageUrl, int level)
        {
            careerLevelImage.Url = imageUrl;
            UpdateCareerLevelImageColor();
            careerLevelLabel.Text = level.ToString();

            // A missing badge URL or the -1 level sentinel hides both the badge and the level
            // label. For example, level 5 with a URL shows "5" beside the badge.
            bool isHidden = imageUrl == null || level == -1;
            careerLevelImage.Hidden = isHidden;
            careerLevelLabel.Hidden = isHidden;

            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Bluetooth Status indicator
            sensorsView.SetPrefferedWidth();
            sensorsView.Height = Height;
            sensorsView.Position = Vector2.zero;

            // Children are placed right to left from a 32-unit margin with 16-unit gaps. With
            // Width 1920 and a button 44 wide, the button spans 1844..1888 and the next item ends
            // at 1828.
            float position = Width - 32.0f;

            // Avatar image
            userButton.Image.Size = userButton.Icon == null ? new Vector2(0, 0) : new Vector2(40, 40f);
            userButton.SetPreferredWidth();
            userButton.CenterY = Height / 2;
            userButton.Right = position;
            position = userButton.Left - 16f;

            // Career level
            if (!careerLevelLabel.Hidden || !careerLevelImage.Hidden)
            {
                careerLevelLabel.TrimSize();
                careerLevelLabel.CenterY = userButton.CenterY;
                careerLevelLabel.Right = position;
                    
                careerLevelImage.CenterY = userButton.CenterY;
                careerLevelImage.Right = careerLevelLabel.Left;
                position = careerLevelImage.Left - 16f;
            }

            // Coins
            coinsView.TrimSize();
            // Coins and the subscription button take their vertical center from the badge image,
            // which is centered on the avatar button whenever the career block is laid out.
            coinsView.CenterY = careerLevelImage.CenterY;
            coinsView.Right = position;
            position = coinsView.Left - 16f;
            
            // Subscription
            subscriptionButton.SetPreferredWidth();
            subscriptionButton.CenterY = careerLevelImage.CenterY;
            subscriptionButton.Right = position;
            
            // Activity indicator
            activityIndicatorView.Width = Width;
            activityIndicatorView.Left = 0;
            activityIndicatorView.Bottom = Height;
        }

        private void UpdateUserAvatar(byte[] data)
        {
            // The new sprite replaces the icon, and the layout pass resizes the button around it.
            userButton.Icon = global::PeldaRia.Utils.UIUtils.CreateSprite(data, Vector4.zero);
            NeedsLayoutChildren = true;
        }

        private void UpdateCareerLevelImageColor()
        {
            // A loaded badge is drawn untinted. Until then, the texture is cleared and tinted to
            // the bar's background so the empty slot blends in.
            if (careerLevelImage.IsLoaded)
            {
                careerLevelImage.Color = UnityEngine.Color.white;
            }
            else
            {
                careerLevelImage.Texture = null;
                careerLevelImage.Color = BackgroundColor;
            }
        }

        private void MediaCache_ItemRefreshed(object sender, MediaCacheEventArgs e)
        {
            // Reacts only to the URL last passed to SetUser; other cached items are ignored.
            if (e.Url == avatarUrl)
            {
                UpdateUserAvatar(e.Data);
            }
        }
        /// <summary>
        /// This overload only changes the label text; the other overload is the one that shows the
        /// indicator.
        /// </summary>
        public void ShowWaitingIndicator(string progressLabel)
        {
            startIndicator.SetLabel(progressLabel);
        }
        
        public virtual void ShowWaitingIndicator(UnityEngine.Events.UnityAction cancelAction)
        {
            startIndicator.Show(cancelAction);

            // Navigate cancel button
            startIndicator.CancelButton.ButtonComponent.Select();

            startIndicator.SetAsLastSibling();
        }
        
        public virtual void HideWaitingIndicator()
        {
            startIndicator.Hide();
        }

        public Node SetNavigation(UINavigation navigation, Node downFromTopBar)
        {
            this.navigation = navigation;
            this.downFromTopBar = downFromTopBar;

            return UpdateNavigation();
        }

        private Node UpdateNavigation()
        {
            if (navigation == null)
            {
                return null;
            }

            var subscriptionNavigationNode = subscriptionButton != null && !subscriptionButton.Hidden 
                ? navigation.Add(subscriptionButton.ButtonComponent) 
                : null;

            var sensorNavigationNode = sensorsView.Navigation(navigation);
            var userNavigationNode = navigation.Add(userButton.ButtonComponent);
            
            // The links form a ring. Going right: sensors, subscription when visible, user, then
            // back to sensors; going left runs the reverse, and every node leads down to
            // downFromTopBar. With the subscription button hidden, sensors and user point at each
            // other both ways. The sensors node is returned as the entry point.
            sensorNavigationNode
                .Right(subscriptionNavigationNode ?? userNavigationNode)
                .Left(userNavigationNode)
                .Down(downFromTopBar);
            
            subscriptionNavigationNode?.Right(userNavigationNode)
                .Left(sensorNavigationNode)
                .Down(downFromTopBar);
                
            userNavigationNode
                .Right(sensorNavigationNode)
                .Left(subscriptionNavigationNode ?? sensorNavigationNode)
                .Down(downFromTopBar);

            return sensorNavigationNode;
        }
       
        private string SubscriptionButtonGaInteractionId()
        {
            // Strips platform and type words from the screen name; a screen named
            // WorkoutDesktopScreen yields Workout_SubscriptionButton.
            return Regex.Replace(ParentScreen().name, "Desktop|Mobile|AppleTv|Screen|Base", "") + "_SubscriptionButton";
        }

        public void SetSubscriptionButton(UserSubscription userSubscription)
        {
            if (userSubscription == null)
            {
                return;
            }

            // The button shows when the subscription is expired, paused or unavailable. Paused
            // users get resume text and others the upgrade text, which is stored so
            // ToggleSubscriptionButtonLoading can restore it.
            var shouldVisible = userSubscription.IsExpired || userSubscription.IsPaused ||
                                !userSubscription.HasAvailableSubscription;
            subscriptionButton.Hidden = !shouldVisible;

            if (shouldVisible)
            {
                subscriptionButtonLocalizedText = userSubscription.IsPaused
                    ? I18n.Get("ResumeSubscriptionButton")
                    : I18n.Dashboard.Get("subscriptionButtonUpgradeText", true);
                subscriptionButton.Text = subscriptionButtonLocalizedText;
                subscriptionButton.SetPreferredWidth();
            }

            // Visibility may have changed, so the navigation ring is rebuilt to add or drop the
            // button.
            UpdateNavigation();
            NeedsLayoutChildren = true;
        }

        public void ToggleSubscriptionButtonLoading(bool isLoading)
        {
            // While loading, the text switches and clicks are disabled; afterwards the text last
            // chosen by SetSubscriptionButton returns. The width is recomputed either way because
            // the text changes.
            if (isLoading)
            {
                subscriptionButton.Text = I18n.General.Get("loading", true);
                subscriptionButton.ButtonComponent.enabled = false;
            }
            else
            {
                subscriptionButton.Text = subscriptionButtonLocalizedText;
                subscriptionButton.ButtonComponent.enabled = true;
            }
            
            subscriptionButton.SetPreferredWidth();
            NeedsLayoutChildren = true;
        }
    }
}
