/*
 * Holds the logic behind the reverse-trial screen. It picks the texts from the variant, the meters
 * still available and whether the subscription is paused, opens the account portal, refreshes the
 * subscription and reports the distance ridden. Awake takes its services from IoC and throws if
 * any of them, or the ReverseTrialScreen, is missing. Subscription messages move the screen to its
 * confirmed stage. After a portal or refresh action, MoveToNextStep closes the screen outside
 * training, or during training shows the confirmed stage or the check stage.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Sys.StateMachine;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.ReverseTrial
{
	public class ReverseTrialScreenController
		: UitkScreenController,
			IHandle<UserSubscriptionUpdatedMessage>,
			IHandle<SubscriptionInitializedMessage>
	{
		ReverseTrialScreen screen;

		IUserSubscriptionManager userSubscriptionManager;
		ReverseTrialManager reverseTrialManager;
		IAppStateMachine stateMachine;
		SydenorUrlProvider urlProvider;
		
		/// <summary>
		/// Both are evaluated on every read, so texts and steps follow the current app state and
		/// subscription.
		/// </summary>
		[UsedImplicitly] bool IsInTraining => stateMachine.GetCurrentState() == AppState.InTraining;
		[UsedImplicitly] bool IsPaused => userSubscriptionManager.UserSubscription.IsPaused;

		protected override void Awake()
		{
			base.Awake();
			userSubscriptionManager = IoC.Get<IUserSubscriptionManager>() ?? throw new ArgumentNullException(nameof(userSubscriptionManager));
			reverseTrialManager = IoC.Get<ReverseTrialManager>() ?? throw new ArgumentNullException(nameof(reverseTrialManager));
			stateMachine = IoC.Get<IAppStateMachine>() ?? throw new ArgumentNullException(nameof(stateMachine));
			urlProvider = IoC.Get<SydenorUrlProvider>() ?? throw new ArgumentNullException(nameof(urlProvider));
			screen = baseScreen as ReverseTrialScreen ?? throw new ArgumentNullException(nameof(screen));
		}

		protected void Start()
		{
			// If the ridden distance is not up to date, the retry loop starts. Otherwise, during
			// training only, a send is started with true and not awaited.
			if (!reverseTrialManager.IsDistanceRiddenUpToDate)
			{
				SendDistanceRiddenAsync().AsyncCall();
			}
			else if (IsInTraining)
			{
				reverseTrialManager.TrySendDistanceRiddenAsync(true).AsyncCall();
			}
		}

		public void Set(ReverseTrialScreen.Variant variant)
		{
			string title;
			string description;
			switch (variant)
			{
				// StartUp shows the remaining distance only when MetersAvailable is above zero.
				// For example, 0 meters falls through to the no-meters texts.
				case ReverseTrialScreen.Variant.StartUp when 0 < reverseTrialManager.MetersAvailable:
					(title, description) = GetRemainingMetersTexts();
					break;
				case ReverseTrialScreen.Variant.StartUp:
				case ReverseTrialScreen.Variant.NoMetersLeft:
					(title, description) = GetNoMetersLeftTexts();
					break;
				case ReverseTrialScreen.Variant.ActivityNotAllowed:
					(title, description) = GetActivityNotAllowedTexts();
					break;
				default:
					// Enum values with no case throw.
					throw new ArgumentOutOfRangeException(nameof(variant), variant, default);
			}

			var infoTitle = IsPaused
				? I18n.Get("ReverseTrialPausedSecTitle")
				: I18n.Get("ReverseTrialSecTitle");
			var infoDescription = IsPaused
				? I18n.Get("ReverseTrialPausedSecDesc")
				: I18n.Get("ReverseTrialSecDesc");
			// The pattern "is A or B" binds tighter than &&, so the title is negative only in
			// training with ActivityNotAllowed or NoMetersLeft. StartUp is never negative, even
			// when no meters are left.
			var isNegative = IsInTraining && variant is ReverseTrialScreen.Variant.ActivityNotAllowed or ReverseTrialScreen.Variant.NoMetersLeft;
			screen.ShowOffer(title, description, infoTitle, infoDescription, GetQRCodeUrl(), IsInTraining, isNegative);
		}

		public void Handle(UserSubscriptionUpdatedMessage message)
		{
			// Only a subscription that is now valid moves the screen on; other updates change
			// nothing.
			if (message.CurrentUserSubscription.IsValid)
			{
				screen.ShowSubscriptionConfirmed();
			}
		}

		/// <summary>
		/// An async void handler. IsDestroyed is checked after the await because the screen may
		/// have closed while the refresh ran.
		/// </summary>
		public async void Handle(SubscriptionInitializedMessage message)
		{
			if (await reverseTrialManager.TryRefreshIsInDailyPassAsync() && !IsDestroyed)
			{
				screen.ShowSubscriptionConfirmed();
			}
		}

		public async Task OpenAccountPortalAsync()
		{
			// Paused users go to the daily-pass page and all others to the change-plan page;
			// GetQRCodeUrl makes the same choice for the QR code.
			var url = IsPaused
				? await urlProvider.GetAuthUrl(AccountPortalAuthUrl.DailyPass)
				: await urlProvider.GetAuthUrl(AccountPortalAuthUrl.SubscriptionChangePlan);
			UIUtils.OpenUrl(url);
			MoveToNextStep();
		}

		public async Task RefreshSubscriptionAsync()
		{
			// Both refreshes finish before MoveToNextStep reads the subscription and daily-pass
			// state.
			await userSubscriptionManager.GetUserSubscriptionAsync(true);
			await reverseTrialManager.TryRefreshIsInDailyPassAsync();
			MoveToNextStep();
		}
		
		async Task SendDistanceRiddenAsync()
		{
			// Repeats while the user chooses to retry. A successful send closes the screen, and
			// cancelling leaves it open. After a failed send the loop stops if the screen is
			// already destroyed; otherwise it asks again.
			while (await screen.AskToRetrySendingDistance())
			{
				if (await reverseTrialManager.TrySendDistanceRiddenAsync(false))
				{
					screen.Close();
					return;
				}
				if (IsDestroyed)
				{
					return;
				}
			}
		}
		
		void MoveToNextStep()
		{
			// Reached after awaits, so it does nothing if the screen was destroyed in the
			// meantime.
			if (IsDestroyed)
			{
				return;
			}
			if (!IsInTraining)
			{
				screen.Close();
			}
			else if (userSubscriptionManager.UserSubscription.IsValid || reverseTrialManager.IsInDailyPassState)
			{
				screen.ShowSubscriptionConfirmed();
			}
			else
			{
				screen.ShowSubscriptionCheck();
			}
		}

		string GetQRCodeUrl()
		{
			var pageAuthUrl = IsPaused
				? AccountPortalAuthUrl.DailyPass
				: AccountPortalAuthUrl.SubscriptionChangePlan;

			// The QR code uses the public URL form of the chosen page, converted with ToPublic,
			// rather than the auth URL that the buy button opens.
			return urlProvider.GetPublicUrl(pageAuthUrl.ToPublic()).ToString();
		}

		(string title, string description) GetRemainingMetersTexts()
		{
			// The distance is formatted in the screen's unit system and inserted into the title.
			var remainingMeters = Units.FormatDistance(reverseTrialManager.MetersAvailable, screen.UnitSystem);
			var alert = I18n.Get("ReverseTrialRemainingKmTitle", remainingMeters);
			var description = IsPaused
				? I18n.Get("ReverseTrialPausedRemainingKmDesc")
				: I18n.Get("ReverseTrialRemainingKmDesc");

			return (alert, description);
		}
		
		(string title, string description) GetNoMetersLeftTexts()
		{
			// Only the unit name depends on the unit system; any system other than metric shows
			// miles.
			var unitRemaining = screen.UnitSystem == UnitSystem.Metric
				? I18n.Get("ReverseTrialKilometers")
				: I18n.Get("ReverseTrialMiles");
			var alert = I18n.Get("ReverseTrialMaxKmTitle", unitRemaining);
			var description = IsPaused
				? I18n.Get("ReverseTrialPausedMaxKmDesc")
				: I18n.Get("ReverseTrialMaxKmDesc");

			return (alert, description);
		}

		(string title, string description) GetActivityNotAllowedTexts()
		{
			return IsPaused
				? (I18n.Get("ReverseTrialPausedUnavailableTitle"), I18n.Get("ReverseTrialPausedUnavailableDesc"))
				: (I18n.Get("ReverseTrialUnavailableTitle"), I18n.Get("ReverseTrialUnavailableDesc"));
		}
	}
}
