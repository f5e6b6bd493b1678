/*
 * Receives each deep link message published on the event aggregator and routes it to a resolver
 * chosen by the message's exact runtime type. It keeps two tables: common resolvers, built in the
 * constructor and kept for the object's lifetime, and user resolvers, which are filled by
 * InitializeUserResolvers and emptied on logout. A separate flag, set by
 * SetUserDeeplinkResolvingAbility and cleared by OnLogout, decides whether RefreshAsync discards,
 * holds back or processes the link that DeepLinkProcessor has pending. Initializing user resolvers
 * before granting the ability stops granted links from reaching an empty table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Refreshing;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Route.DeepLink;
using Sydenor.UI.Subscription.Command;
using Sydenor.UI.Sys.StateMachine;
using Sydenor.UI.Sys.UserDeepLink.MessageResolvers;
using Sydenor.UI.UIToolkit.Toasts;
using IAppCommandDispatcher = Sydenor.Backend.Sys.AppCommand.IAppCommandDispatcher;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Challenge;
using Sydenor.Backend.Event;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Social;
using Sydenor.UI.Event.Deeplink;
using Sydenor.UI.Event.Invitation.Deeplink;
using Sydenor.UI.Friend.DeepLink;
using Sydenor.UI.Friend.Request.Deeplink;
using Sydenor.UI.GlobalChallenge.Deeplink;
using Sydenor.UI.Workout.Deeplink;

namespace Sydenor.UI.Sys.UserDeepLink
{
    [UsedImplicitly]
    public class SydenorDeeplinkResolver : EventAggregatorSubscriber, IRefreshable, IHandle<BaseSydenorDeepLinkMessage>
    {
        private readonly DeepLinkProcessor deepLinkProcessor;
        private readonly PlatformMethods platformMethods;
        private readonly IAppStateMachine stateMachine;
        private readonly SydenorUrlProvider urlProvider;

        /// <summary>
        /// Starts empty rather than null, so lookups before InitializeUserResolvers simply miss and
        /// log a warning instead of throwing.
        /// </summary>
        Dictionary<Type, IDeeplinkMessageResolver> userResolvers = new Dictionary<Type, IDeeplinkMessageResolver>();
        private readonly IAppCommandDispatcher commandDispatcher;
        /// <summary>
        /// Never cleared, so these resolvers keep working before login and after logout.
        /// </summary>
        private Dictionary<Type, IDeeplinkMessageResolver> commonResolvers;
        /// <summary>
        /// Only gates pending links in TryProcessPendingDeeplink. Messages that arrive through
        /// Handle are resolved whether or not this flag is set.
        /// </summary>
        private bool canResolveUserDeeplink = false;

        private static readonly ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        public SydenorDeeplinkResolver(IEventAggregator messenger, DeepLinkProcessor deepLinkProcessor, PlatformMethods platformMethods, IAppStateMachine stateMachine, SydenorUrlProvider urlProvider
            , IAppCommandDispatcher commandDispatcher, ILoginManager loginManager)
          : base(messenger)
        {
            this.stateMachine = stateMachine ?? throw new ArgumentNullException(nameof(stateMachine));
            this.deepLinkProcessor = deepLinkProcessor ?? throw new ArgumentNullException(nameof(deepLinkProcessor));
            this.platformMethods = platformMethods ?? throw new ArgumentNullException(nameof(platformMethods));
            this.urlProvider = urlProvider ?? throw new ArgumentNullException(nameof(urlProvider));
            this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
            InitializeCommonResolvers(loginManager);
        }

        /// <summary>
        /// Builds a new user resolver table and replaces the previous dictionary, so calling it
        /// again after OnLogout restores user routing.
        /// </summary>
        public void InitializeUserResolvers(IEventManager eventManager, IChallengeManager challengeManager, IFriendManager friendManager
            , IWorkoutManager workoutManager, Sydenor.Backend.Social.SocialManager socialManager)
        {
            // IoC.Get pulls the quest log reporter from the Caliburn.Micro container while the
            // list is built, so that service must already be registered when this method runs.
            List<IDeeplinkMessageResolver> allResolvers = new()
            {
                new StartRoutePreviewResolver(this.commandDispatcher),
                new BuySubscriptionResolver(this.commandDispatcher),
                new ShowEventDetailResolver(eventManager),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowGarageResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowTrainingPlanResolver(),
                new ShowWorkoutsResolver(),
                new StartRouteResolver(this.commandDispatcher),
                new StartWorkoutResolver(this.commandDispatcher),
                new RegisterToChallengeResolver(challengeManager),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowDashboardResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowChallengesResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowChallengeDetailResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowProfileResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowCareerResolver(),
                new UI.Achievement.Deeplink.ShowAchievementsResolver(),
                new UI.Achievement.Deeplink.ShowAchievementDetailResolver(),
                new UI.Achievement.Deeplink.ShowVisitedCountriesResolver(),
                new ShowRouteResolver(),
                new ShowRoutesResolver(),
                new ConnectStravaResolver(this.urlProvider),
                new ConnectCompanionResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowSearchResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowWeeklyGoalsResolver(),
                new ShowWorkoutDetailResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowQuestLogResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowAboutAppResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowLoyaltyProgrammeResolver(this.commandDispatcher),
                new ShowWorkoutCollectionResolver(),
                new ShowRouteCollectionResolver(),
                new ShowFriendsResolver(),
                new TeleportToFriendResolver(this.commandDispatcher, friendManager),
                new AcceptEventInvitationResolver(eventManager),
                new RejectEventInvitationResolver(eventManager),
                new AcceptFriendRequestResolver(friendManager),
                new RejectFriendRequestResolver(friendManager),
                new ShowGlobalChallengeDetailResolver(),
                new ShowPowerControlWorkoutResolver(),
                new ShowSlopeControlWorkoutResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowUserStatisticsResolver(),
                new UI.Video.DeepLink.ShowVideoResolver(),
                new UI.Update.New.ShowWebsiteResolver(),
                new UI.LongTermChallenge.Deeplink.ShowLongTermChallengeDetailResolver(),
                new UI.UserProfile.Deeplink.ShowRouteSegmentsTrophiesResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.GoToAddressResolver(),
                new UploadWorkoutResolver(),
                new SyncExternalProviderResolver(workoutManager),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowClubDetailResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ShowCommunityDetailResolver(),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.ApproveGroupJoinRequestResolver(socialManager),
                new Sydenor.UI.Sys.UserDeepLink.MessageResolvers.DeclineGroupJoinRequestResolver(socialManager),
                new ShowRidersPortalResolver(this.urlProvider, IoC.Get<Sydenor.Backend.QuestLog.Actions.IQuestLogActionReporter>()),
                new ShowClubChallengeResolver(),
                new StartTutorialRideResolver(this.commandDispatcher),
                new StartAppTourResolver(),
            };
            // ToDictionary keys each resolver by its MessageType and throws ArgumentException if
            // two resolvers share one, so each message type may appear only once in this list.
            this.userResolvers = allResolvers.ToDictionary(resolver => resolver.MessageType, resolver => resolver);
        }

        /// <summary>
        /// Only sets the flag. It builds no resolvers, and a pending link waits for the next
        /// RefreshAsync.
        /// </summary>
        public void SetUserDeeplinkResolvingAbility()
        {
            this.canResolveUserDeeplink = true;
        }

        public void OnLogout()
        {
            // Clearing in place means user messages after logout fall through to the warning in
            // Resolve, while common resolvers such as the custom-token login still work.
            this.userResolvers.Clear();
            this.canResolveUserDeeplink = false;
        }

        /// <summary>
        /// Runs the pending-link check synchronously and then returns an already completed task.
        /// </summary>
        public Task RefreshAsync()
        {
            this.TryProcessPendingDeeplink();
            return Task.CompletedTask;
        }

        private void Resolve(BaseSydenorDeepLinkMessage message)
        {
            // A resolver matches only when this exact type equals its MessageType. A resolver
            // registered for a base message class does not catch derived messages.
            var messageType = message.GetType();

            // Common resolvers are checked first, so if a type were in both tables, the common
            // resolver would handle it and the user one would never run.
            if (this.commonResolvers != null && this.commonResolvers.TryGetValue(messageType, out var commonResolver))
            {
                commonResolver.Resolve(message);
                return;
            }

            if (this.userResolvers != null && this.userResolvers.TryGetValue(messageType, out var resolver))
            {
                resolver.Resolve(message);
            }
            else
            {
                // Unmatched types are logged and dropped, and nothing is thrown back to the
                // publisher.
                Log.Warn("[DeepLink] No resolver found for message type: {MessageType}", messageType.Name);
            }
        }


        /// <summary>
        /// Handles the pending link in this order. If nothing is pending, it returns. If user links
        /// are allowed but the app is off the dashboard, the link is discarded with an error toast.
        /// A user-authenticated link that arrives before the ability is granted is left pending.
        /// Any other link is processed and then discarded.
        /// </summary>
        private void TryProcessPendingDeeplink()
        {
            if (!this.deepLinkProcessor.HasPendingDeepLink)
            {
                return;
            }

            var state = this.stateMachine.GetCurrentState();
            // Example: with the ability granted and the state machine on any state other than
            // AppState.Dashboard, even a link that needs no user is dropped here. Without the
            // ability, this branch is skipped whatever the state.
            if (this.canResolveUserDeeplink && state != AppState.Dashboard)
            {
                this.deepLinkProcessor.DiscardPendingDeepLink();
                var toast = new Toast(I18n.Get("DeepLinkCantBeProcessedMessage"), ToastStyle.Error);
                toast.Show(null, true);
                return;
            }

            // Returning without DiscardPendingDeepLink keeps the link pending, and each
            // RefreshAsync checks it again until the ability is set.
            if (this.deepLinkProcessor.IsUserAuthenticatedDeepLink(this.deepLinkProcessor.PendingDeepLink) &&
                !this.canResolveUserDeeplink)
            {
                return;
            }

            var isDeeplinkProcessed = this.deepLinkProcessor.ProcessPendingDeepLink();
            if (isDeeplinkProcessed)
            {
                this.platformMethods?.BringAppWindowToFront();
            }

            // The link is discarded whether or not processing succeeded, so this path attempts it
            // only once.
            this.deepLinkProcessor.DiscardPendingDeepLink();
        }

        private void InitializeCommonResolvers(ILoginManager loginManager)
        {
            List<IDeeplinkMessageResolver> commonResolvers = new()
            {
                new LoginByCustomTokenResolver(loginManager)
            };
            // Uses the same type-keyed table shape as the user resolvers, and holds only the
            // custom-token login resolver.
            this.commonResolvers = commonResolvers.ToDictionary(resolver => resolver.MessageType, resolver => resolver);
        }

        #region IHandle<BaseSydenorDeepLinkMessage>

        /// <summary>
        /// The event aggregator calls this explicit interface implementation for each published
        /// BaseSydenorDeepLinkMessage. It goes straight to Resolve, with no state or flag check.
        /// </summary>
        void IHandle<BaseSydenorDeepLinkMessage>.Handle(BaseSydenorDeepLinkMessage message)
        {
            this.Resolve(message);
        }

        #endregion
    }
}
