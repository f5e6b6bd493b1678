/*
 * Shows an overlay popup for the challenge's previous stage, filled from a
 * GlobalChallengeController: a title with the distance per tier, the stage number, and the
 * background, logo and badge images. LoadViews binds the named elements and wires the confirm
 * button to Close, and Set must come after it. Both confirm and escape close the screen.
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
    public class GlobalChallengeStageFinishedScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private RemoteImage challengeImage;
        private RemoteImage challengeLogo;
        private RemoteImage stageImage;
        private Label stageLabel;
        private Label titleLabel;
        private Button confirmButton;

        public override string AnalyticName => "global-challenge/stage-finished-screen";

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

            challengeImage = root.AssertQ<RemoteImage>("ChallengeImage");
            challengeLogo = root.AssertQ<RemoteImage>("ChallengeLogo");
            stageImage = root.AssertQ<RemoteImage>("StageImage");
            stageLabel = root.AssertQ<Label>("StageLabel");
            titleLabel = root.AssertQ<Label>("Title");

            confirmButton = root.AssertQ<Button>("ConfirmButton");
            confirmButton.Clicked(Close);
        }

        public void Set(GlobalChallengeController challengeController)
        {
            // The distance is formatted with the screen's own UnitSystem member and inserted into
            // the translated title.
            titleLabel.text = I18n.Get("GlobalChallengeStagePopupTitle", Units.FormatDistance(challengeController.MetersPerTierToQualify, UnitSystem));
            // PreviousStageIndex counts from zero, so adding one displays index 0 as stage 1.
            stageLabel.text = I18n.Get("GlobalChallengeNewStagePopupStageLabel", challengeController.PreviousStageIndex + 1).ToUpper();
            challengeImage.Url = challengeController.BackgroundImageUrl;
            challengeLogo.Url = challengeController.LogoUrl;
            stageImage.Url = challengeController.PreviousStageBadge;
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Confirm is the only button this screen binds, so focus starts there.
            navigation.Default = confirmButton;
        }
    }
}
