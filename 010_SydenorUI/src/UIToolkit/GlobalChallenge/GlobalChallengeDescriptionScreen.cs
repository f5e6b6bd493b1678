/*
 * Shows a challenge's description text and logo in an overlay screen that either the Close button
 * or escape dismisses. LoadViews looks up the named elements once, and Set fills the label and
 * image afterwards. While the screen is enabled, the Up and Down events of the shared
 * InputController scroll the view.
 */
using PeldaRia.Analytics.Model;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.GlobalChallenge
{
    public class GlobalChallengeDescriptionScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Vertical distance that one Up or Down input moves the view; a y offset of 100 becomes
        /// 460 after one Down.
        /// </summary>
        private const float NavigationScrollStep = 360f;

        private ScrollView scrollView;
        private Button closeButton;
        private Label descriptionLabel;
        private RemoteImage logo;

        public override string AnalyticName => "global-challenge/description-screen";
        protected override bool ApplySafeRightOffset => true;

        public override void OnEscape()
        {
            Close();
        }

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            scrollView = root.AssertQ<ScrollView>("ScrollView");
            descriptionLabel = root.AssertQ<Label>("ChallengeDescription");
            logo = root.AssertQ<RemoteImage>("Logo");
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed here and removed in OnDisable, so a disabled screen stops reacting to the
            // shared input events and re-enabling does not add the handlers twice.
            InputController.Instance.Down += ScrollDown;
            InputController.Instance.Up += ScrollUp;
        }

        protected void OnDisable()
        {
            InputController.Instance.Down -= ScrollDown;
            InputController.Instance.Up -= ScrollUp;
        }

        /// <summary>
        /// Must run after LoadViews, because it writes to the elements that LoadViews looks up.
        /// </summary>
        public void Set(string description, string logoUrl)
        {
            descriptionLabel.text = description;
            logo.Url = logoUrl;
        }

        private void ScrollDown()
        {
            // Only y changes; x is copied over so the horizontal position stays put.
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y + NavigationScrollStep);
        }

        private void ScrollUp()
        {
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y - NavigationScrollStep);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            // Focus starts on the close button, the only button this screen looks up.
            navigation.Default = closeButton;
        }
    }
}
