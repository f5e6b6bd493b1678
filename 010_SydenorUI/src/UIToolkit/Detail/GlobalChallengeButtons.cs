/*
 * Renders the action area of a global challenge detail page. Data arrives through the
 * container-loaded callback, which calls Set and stores the view model. Set shows either the join
 * button (not joined, not completed) or a ride box with the stage badge and
 * contributed-versus-goal distances (joined, not completed). Once completed, neither is shown.
 * Join triggers asynchronous registration. More info opens the challenge web page, or a QR dialog
 * on platforms without an external browser, using the URL from the stored view model.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.GlobalChallenge;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class GlobalChallengeButtons : DetailContainerScript
    {
        /// <summary>
        /// Resolved from the IoC container when the control is constructed.
        /// </summary>
        private readonly IGlobalChallengeRegistrationManager registrationManager;
        private readonly Button joinButton;

        private readonly VisualElement rideBox;
        private readonly RemoteImage stageBadge;
        private readonly Label stageTitle;
        private readonly Label contributed;
        private readonly Label goal;

        /// <summary>
        /// Null until the first Set, which OpenMoreInfo checks before using it.
        /// </summary>
        private GlobalChallengeButtonsViewModel data;

        /// <summary>
        /// Chains to the root-only constructor first, so the load callback and element lookups
        /// exist before InitContainer runs.
        /// </summary>
        public GlobalChallengeButtons(VisualElement root, DetailPageButtonsContainer<GlobalChallengeButtonsViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public GlobalChallengeButtons(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageButtonsContainer<GlobalChallengeButtonsViewModel>>(Set);
            registrationManager = IoC.Get<IGlobalChallengeRegistrationManager>();

            joinButton = root.AssertQ<Button>("Join");
            rideBox = root.AssertQ("RideBox");
            stageBadge = rideBox.AssertQ<RemoteImage>("StageBadge");
            stageTitle = rideBox.AssertQ<Label>("StageTitle");
            contributed = rideBox.AssertQ<Label>("Contributed");
            goal = rideBox.AssertQ<Label>("Goal");

            root.AssertQ<Button>("MoreInfo").Clicked(OpenMoreInfo);

            // Registration is awaited here, but this class does not update its own display
            // afterwards.
            joinButton.AsyncClicked(RegisterToChallengeAsync);
        }

        public void Set(DetailPageButtonsContainer<GlobalChallengeButtonsViewModel> container)
        {
            data = container.Data;
            // Example: Joined false and IsCompleted false shows only the join button. Joined true
            // and IsCompleted true hides both.
            joinButton.SetDisplay(!data.Joined && !data.IsCompleted);
            rideBox.SetDisplay(data.Joined && !data.IsCompleted);

            // The ride box fields are filled only while it is visible. Otherwise they keep earlier
            // values.
            if (data.Joined && !data.IsCompleted)
            {
                stageBadge.Url = data.StageBadgeUrl;
                // The title and the goal label both use MetersPerTierToQualify. The title wraps it
                // in a translated string.
                stageTitle.text = I18n.Get("GlobalChallengeDetailLabelContributed", Units.FormatDistance(data.MetersPerTierToQualify, data.UnitSystem));
                contributed.text = Units.FormatDistance(data.CurrentStageUserContributedMeters, data.UnitSystem);
                goal.text = Units.FormatDistance(data.MetersPerTierToQualify, data.UnitSystem);
            }
        }

        private async Task RegisterToChallengeAsync()
        {
            await registrationManager.RegisterForChallengeAsync();
        }

        private void OpenMoreInfo()
        {
            if (data == null)
            {
                return;
            }

            // Without an external browser, the URL is offered as a QR code instead of being
            // opened.
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                Screens.ShowUitkDialog(QRDialog.Create(QRDialogViewModelFactory.CreateGlobalChallengeMoreInfo(data.WebUrl)));
                return;
            }

            UIUtils.OpenUrl(data.WebUrl);
        }
    }
}
