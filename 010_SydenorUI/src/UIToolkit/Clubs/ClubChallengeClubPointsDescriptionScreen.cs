/*
 * An overlay screen that explains club points and only offers ways to leave. Escape, the close
 * button and the got-it button all call Close. Keyboard or gamepad focus starts on the got-it
 * button and can only move between the two buttons.
 */
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeClubPointsDescriptionScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private Button closeButton;
        private Button gotItButton;

        public override string AnalyticName => "club-challenge/description-club-points-screen";
        protected override bool ApplySafeRightOffset => true;

        public override void OnEscape() => Close();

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

            gotItButton = root.AssertQ<Button>("GotItButton");
            gotItButton.Clicked(Close);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            // Focus starts on the got-it button. Every direction from either button leads to the
            // other one, so a move in any direction simply toggles focus between them.
            navigation.Default = gotItButton;

            closeButton
                .Navigation(navigation)
                .Left(gotItButton)
                .Right(gotItButton)
                .Up(gotItButton)
                .Down(gotItButton);

            gotItButton
                .Navigation(navigation)
                .Left(closeButton)
                .Right(closeButton)
                .Up(closeButton)
                .Down(closeButton);
        }
    }
}
