/*
 * Drives the reverse-trial screen: it resolves its services in Awake, fills the screen's texts and
 * QR code, and moves the screen into its subscription and success stages in response to clicks and
 * subscription messages. Start refreshes the close label and the QR URL, then either asks to
 * resend the ridden distance or, during a ride, sends it in the background. The desktop account
 * button opens an account-portal page and the refresh button fetches the subscription again; both
 * then call MoveToNextStep. MoveToNextStep closes the screen outside a ride, and during a ride
 * shows the subscription stage, adding the success stage when the subscription is valid or a daily
 * pass is active. The SetAs methods choose the texts from the remaining meters and from whether
 * the subscription is paused.
 */
#nullable enable

using Caliburn.Micro;
using PeldaRia.Common;
using PeldaRia.UI.Dialogs;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.User.Subscription;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Subscription.Command;
using Sydenor.UI.Sys.StateMachine;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Sydenor.UI.ReverseTrial
{
    public class ReverseTrialScreenController : AppScreenController, IHandle<UserSubscriptionUpdatedMessage>, IHandle<SubscriptionInitializedMessage>
    {
        /// <summary>
        /// The screen component on the same object. Its own Awake adds this controller, so
        /// GetComponent finds it.
        /// </summary>
        private ReverseTrialScreenBase screen = null!;

        private IUserSubscriptionManager userSubscriptionManager = null!;
        private IAppCommandDispatcher commandDispatcher = null!;
        private ReverseTrialManager reverseTrialManager = null!;
        private IAppStateMachine stateMachine = null!;
        private SydenorUrlProvider urlProvider = null!;

        /// <summary>
        /// Read once in Awake, so a later change to the user's units is not reflected until the
        /// screen is created again.
        /// </summary>
        private UnitSystem unitSystem;

        protected override void Awake()
        {
            base.Awake();

            // A missing dependency throws here in Awake, so it does not surface later as a null
            // reference during a click.
            userSubscriptionManager = IoC.Get<IUserSubscriptionManager>() ?? throw new ArgumentNullException(nameof(userSubscriptionManager));
            commandDispatcher = UIController.Instance.AppCommandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
            reverseTrialManager = IoC.Get<ReverseTrialManager>() ?? throw new ArgumentNullException(nameof(reverseTrialManager));
            stateMachine = IoC.Get<IAppStateMachine>() ?? throw new ArgumentNullException(nameof(stateMachine));
            urlProvider = IoC.Get<SydenorUrlProvider>() ?? throw new ArgumentNullException(nameof(urlProvider));

            var userProfileManager = IoC.Get<IUserProfileManager>() ?? throw new ArgumentNullException(nameof(IUserProfileManager));

            screen = GetComponent<ReverseTrialScreenBase>();

            unitSystem = userProfileManager.GetUser().UnitSystem;
        }

        protected override void Start()
        {
            base.Start();

            // Always load because translations may be outdated
            screen.SetData(close: GetCloseButtonTitle(), qrCodeUrl: GetQRCodeUrl());

            // Check if we have distance to sync
            if (!reverseTrialManager.IsDistanceRiddenUpToDate)
            {
                // The dialog's retry button leads to TrySendDistanceRidden below.
                screen.ShowResendRiddenDistanceDialog();
                // Don't resend if the reverse trial scren has just been redisplayed
            }
            else if (stateMachine.GetCurrentState() == AppState.InTraining)
            {
                // The logic below is only being displayed inside the ride
                reverseTrialManager.TrySendDistanceRiddenAsync(true).AsyncCall();
            }
        }

        /// <summary>
        /// Unlike the background send in Start, this one passes no argument and its result decides
        /// what happens next: on success the screen closes, on failure the resend dialog is shown
        /// again.
        /// </summary>
        public async Task TrySendDistanceRidden()
        {
            var success = await reverseTrialManager.TrySendDistanceRiddenAsync();
            if (success)
            {
                screen.Close();
            }
            else
            {
                // Show the resend dialog again
                screen.ShowResendRiddenDistanceDialog();
            }
        }

        /// <summary>
        /// Only a valid subscription changes the screen, and invalid updates are ignored.
        /// LoadSubscriptionStage must run first because OnSubscriptionSuccess then overrides its
        /// texts and button action.
        /// </summary>
        public void Handle(UserSubscriptionUpdatedMessage message)
        {
            if (message.CurrentUserSubscription.IsValid)
            {
                screen.LoadSubscriptionStage();
                screen.OnSubscriptionSuccess();
            }
        }

        /// <summary>
        /// Uses the same two-step switch as above, but only when the daily-pass refresh reports
        /// true.
        /// </summary>
        public async void Handle(SubscriptionInitializedMessage message)
        {
            if (await reverseTrialManager.TryRefreshIsInDailyPassAsync())
            {
                screen.LoadSubscriptionStage();
                screen.OnSubscriptionSuccess();
            }
        }

        /// <summary>
        /// During a ride the close button ends the ride, which matches the screen's EndTraining
        /// handler; otherwise it offers to postpone.
        /// </summary>
        private string GetCloseButtonTitle()
        {
            if(stateMachine.GetCurrentState() != AppState.InTraining)
            {
                return I18n.Get("ReverseTrialMaybeLater");
            }
            return I18n.Get("ReverseTrialEndTheRide");
        }

        /// <summary>
        /// A paused subscription opens the daily-pass page and any other subscription opens the
        /// change-plan page. Both come from an authenticated URL that has to be awaited. On
        /// platforms other than desktop, this method dispatches ShowSubscriptionCommand and does
        /// not call MoveToNextStep.
        /// </summary>
        public async void OnMyAccountButtonClick()
        {
            // This function should only be called from desktop
            if (global::PeldaRia.Common.Platform.IsDesktop)
            {
                // Open account portal
                Uri portalUrl;

                if (userSubscriptionManager.UserSubscription.IsPaused)
                {
                    portalUrl = await urlProvider.GetAuthUrl(AccountPortalAuthUrl.DailyPass);
                }
                else
                {
                    portalUrl = await urlProvider.GetAuthUrl(AccountPortalAuthUrl.SubscriptionChangePlan);
                }

                Common.UIUtils.OpenUrl(portalUrl);
                MoveToNextStep();
            }
            else
            {
                commandDispatcher.Dispatch(new ShowSubscriptionCommand());
            }
        }

        /// <summary>
        /// MoveToNextStep runs only after both awaits finish, so its checks see whatever state
        /// these calls leave in the managers. The awaited return values themselves are not used.
        /// </summary>
        public async void RefreshSubscriptionButtonClick()
        {
            // This function should only be called from mobile
            // Refresh subscription status and advance if the subscription is now valid
            await userSubscriptionManager.GetUserSubscriptionAsync(forceFresh: true);
            await reverseTrialManager.TryRefreshIsInDailyPassAsync();
            MoveToNextStep();
        }

        /// <summary>
        /// This runs after awaited network calls, so the screen may already be destroyed; in that
        /// case nothing is changed.
        /// </summary>
        private void MoveToNextStep()
        {
            if (screen.IsDestroyed())
            {
                return;
            }

            if (stateMachine.GetCurrentState() == AppState.InTraining)
            {
                // During a ride the subscription stage is always shown, and the success stage is
                // layered on top only if a check below passes.
                screen.LoadSubscriptionStage();
                if (userSubscriptionManager.UserSubscription.IsValid || reverseTrialManager.IsInDailyPassState)
                {
                    // If the subscription is valid at this point, then we can advance to success screen
                    screen.OnSubscriptionSuccess();
                }
            }
            else
            {
                screen.Close();
            }
        }

        /// <summary>
        /// Picks the same two portal pages as OnMyAccountButtonClick, but uses their public URLs,
        /// which are returned synchronously.
        /// </summary>
        private string GetQRCodeUrl()
        {
            Uri portalUrl;
            if (userSubscriptionManager.UserSubscription.IsPaused)
            {
                portalUrl = urlProvider.GetPublicUrl(AccountPortalAuthUrl.DailyPass.ToPublic());
            }
            else
            {
                portalUrl = urlProvider.GetPublicUrl(AccountPortalAuthUrl.SubscriptionChangePlan.ToPublic());
            }

            return portalUrl.ToString();
        }

        /// <summary>
        /// Zero or negative remaining meters both lead to the no-meters screen.
        /// </summary>
        public void SetAsStartUpScreen()
        {
            if (reverseTrialManager.MetersAvailable > 0)
            {
                SetAsRemainingMetersLeftScreen();
            }
            else
            {
                SetAsNoMetersLeftScreen();
            }
        }

        public void SetAsNoMetersLeftScreen()
        {
            // Metric uses the kilometre word; any other unit system uses miles.
            var measurement = unitSystem == UnitSystem.Metric ? I18n.Get("ReverseTrialKilometers") : I18n.Get("ReverseTrialMiles");
            var title = I18n.Get("ReverseTrialMaxKmTitle", measurement);
            var desc = I18n.Get("ReverseTrialMaxKmDesc");

            screen.SetData(title, desc);

            // If the user is paused then override screen with paused stage
            if (userSubscriptionManager.UserSubscription.IsPaused)
            {
                desc = I18n.Get("ReverseTrialPausedMaxKmDesc");
                SetSecondaryBoxAsPaused();
            }

            // Applies the final description, which is the paused variant when the subscription is
            // paused.
            screen.SetData(title, desc);
        }

        private void SetAsRemainingMetersLeftScreen()
        {
            // Formats the remaining meters in the user's unit system; this title is the only one
            // here that is uppercased.
            var distance = Sydenor.Backend.Utils.Units.FormatDistance(reverseTrialManager.MetersAvailable, unitSystem);
            var title = I18n.Get("ReverseTrialRemainingKmTitle", distance).ToUpper();
            var desc = I18n.Get("ReverseTrialRemainingKmDesc");

            // If the user is paused then override screen with paused stage
            if (userSubscriptionManager.UserSubscription.IsPaused)
            {
                desc = I18n.Get("ReverseTrialPausedRemainingKmDesc");
                SetSecondaryBoxAsPaused();
            }

            screen.SetData(title, desc);
        }

        public void SetAsActivityNotAllowedScreen()
        {
            var title = I18n.Get("ReverseTrialUnavailableTitle");
            var desc = I18n.Get("ReverseTrialUnavailableDesc");

            // If the user is paused then override screen with paused stage
            if (userSubscriptionManager.UserSubscription.IsPaused)
            {
                // When paused, both the title and the description are replaced, not only the
                // description.
                title = I18n.Get("ReverseTrialPausedUnavailableTitle");
                desc = I18n.Get("ReverseTrialPausedUnavailableDesc");
                SetSecondaryBoxAsPaused();
            }

            screen.SetData(title, desc);
        }

        /// <summary>
        /// Replaces the secondary texts set by the screen's Initialize with the paused versions.
        /// </summary>
        private void SetSecondaryBoxAsPaused()
        {
            var title = I18n.Get("ReverseTrialPausedSecTitle");
            var desc = I18n.Get("ReverseTrialPausedSecDesc");
            screen.SetSecondaryData(title, desc);
        }
    }
}
