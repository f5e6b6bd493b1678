/*
 * An overlay screen that explains how a club challenge rewards riders, with one text for coins
 * based on the number of routes and one for points per route, plus a logo. LoadViews binds the
 * close button, scroll view, labels and logo, and SetData writes into those bound elements, so it
 * needs them to be loaded first. While the screen is enabled, the global Up and Down inputs scroll
 * the text by a fixed step. The subscriptions are added in OnEnable and removed in OnDisable.
 * Escape and the close button both close the screen.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;
using VisualElementExtensions = Sydenor.UI.UIToolkit.Common.Elements.Utils.VisualElementExtensions;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeRewardDescriptionScreen : UitkScreen, IScaling<DashboardScaling>, IScaling
    {
        /// <summary>
        /// Vertical scroll change for one Up or Down input, in the scroll view's offset units.
        /// </summary>
        private const float NavigationScrollStep = 360f;
       
        private ScrollView scrollView;
        private Button closeButton;
        private Label coinsDescriptionLabel;
        private Label pointsDescriptionLabel;
        private RemoteImage logo;

        public override string AnalyticName => "club-challenge/description-reward-screen";
        protected override bool ApplySafeRightOffset => true;

        public override void OnEscape()
        {
            Close();
        }

        protected override void Awake()
        {
            base.Awake();

            // Set after base.Awake so this value is the one that stays in place once base setup
            // has run.
            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            scrollView = root.AssertQ<ScrollView>("ScrollView");
            coinsDescriptionLabel = root.AssertQ<Label>("CoinsDescription");
            pointsDescriptionLabel = root.AssertQ<Label>("PointsDescription");
            logo = root.AssertQ<RemoteImage>("LogoImage");
        }

        public void SetData(int routesToComplete, int clubPointsPerRoute, string logoUrl)
        {
            logo.Url = logoUrl;
            // The route count is inserted as the argument of the translated coins text.
            coinsDescriptionLabel.text = I18n.Get("SocialClubChallengeCoinsDescription", routesToComplete);
            pointsDescriptionLabel.text = I18n.Get("SocialClubChallengePointsDescription", clubPointsPerRoute);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // InputController.Instance is shared, so each += here needs the matching -= in
            // OnDisable, or handlers would stack on each re-enable and keep calling into this
            // screen.
            InputController.Instance.Down += ScrollDown;
            InputController.Instance.Up += ScrollUp;
        }

        protected void OnDisable()
        {
            InputController.Instance.Down -= ScrollDown;
            InputController.Instance.Up -= ScrollUp;
        }

        private void ScrollDown()
        {
            // Only y changes and x is kept, so a y offset of 100 becomes 460 after one Down input.
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y + NavigationScrollStep);
        }

        private void ScrollUp()
        {
            // The reverse of ScrollDown, so a y offset of 460 becomes 100 after one Up input.
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y - NavigationScrollStep);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            // The close button is the default navigation target, so controller input starts on it.
            navigation.Default = closeButton;
        }
    }
}
