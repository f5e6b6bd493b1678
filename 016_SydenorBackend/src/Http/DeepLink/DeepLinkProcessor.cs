/*
 * Turns incoming deep-link strings into typed message objects and publishes them on the UI thread
 * through the event aggregator. A receiver raises DeepLinkReceived. The handler checks the scheme,
 * stores the URI as PendingDeepLink and raises ExternalDeepLinkReceived. A caller later runs
 * ProcessPendingDeepLink or ProcessDeepLink, which resolves the lowercased host through two lookup
 * tables and calls the matching factory. PendingDeepLink is the state these paths share: it is set
 * on receive and cleared on discard or once that same URI has been processed.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using NLog;
using PeldaRia.Analytics;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Event.Deeplink;
using Sydenor.Backend.Http.DeepLink.Receiver;
using Sydenor.Backend.Http.DeepLink.Analytics;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Route.DeepLink;
using Sydenor.Backend.Route.RouteSegments.Deeplink;
using Sydenor.Backend.Video.DeepLink;
using Sydenor.Backend.Workout.Deeplink;
using Sydenor.Backend.ContentProvider.Deeplink;
using Sydenor.Backend.GlobalChallenge.DeepLink;
using Sydenor.Backend.LongTermChallenge.Deeplink;
using Sydenor.Backend.Friend.DeepLink;
using Sydenor.Backend.Event.Invitation.Deeplink;
using Sydenor.Backend.Achievement.Deeplink;
using Sydenor.Backend.Friend.Request.Deeplink;

namespace Sydenor.Backend.Http.DeepLink
{
    public class DeepLinkProcessor : EventAggregatorSubscriber
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IDeepLinkReceiver receiver;
        private readonly IAnalyticEventManager analyticEventManager;

        /// <summary>
        /// Host actions that do not require a signed-in user. ResolveDeepLink checks this table
        /// before the other one, and IsUserAuthenticatedDeepLink reports a host listed here as not
        /// needing authentication. Keys must be lowercase because lookups use the lowercased host.
        /// </summary>
        private readonly Dictionary<string, Func<Uri, IDeepLinkMessage>> deeplinkMessages = new Dictionary<string, Func<Uri, IDeepLinkMessage>>()
        {
            { "login-by-token", (uri) => new LoginByCustomTokenDeepLinkMessage(uri) }
        };

        /// <summary>
        /// Host actions that need an authenticated user. The collection initializer throws on a
        /// duplicate key when the processor is constructed, so each action string must be unique
        /// across entries. Some message constructors throw ArgumentException when query parameters
        /// are missing, and ProcessDeepLink turns that into a false result.
        /// </summary>
        private readonly Dictionary<string, Func<Uri, IDeepLinkMessage>> authDeeplinkMessages =
            new Dictionary<string, Func<Uri, IDeepLinkMessage>>()
            {
                {"start-route-preview", (uri) => new StartRoutePreviewDeepLinkMessage(uri)},
                {"buy-subscription", (uri) => new BuySubscriptionDeepLinkMessage(uri)},
                {"start-route", (uri) => new StartRouteDeepLinkMessage(uri)},
                {"start-workout", (uri) => new StartWorkoutDeepLinkMessage(uri)},
                {"show-event-detail", (uri) => new ShowEventDetailDeepLinkMessage(uri)},
                {"extend-trial", (uri) => new ExtendTrialDeepLinkMessage(uri)},
                {"open-app", (uri) => new OpenAppDeepLinkMessage(uri)},
                {"show-training-plan", (uri) => new ShowTrainingPlanDeepLinkMessage(uri)},
                {"show-workouts", (uri) => new ShowWorkoutsDeepLinkMessage(uri)},
                {"show-garage", (uri) => new ShowGarageDeepLinkMessage(uri)},
                {"register-challenge", (uri) => new RegisterToChallengeDeepLinkMessage(uri)},
                {"show-challenges", (uri) => new ShowChallengesDeepLinkMessage(uri) },
                {"show-challenge-detail", (uri) => new ShowChallengeDetailDeepLinkMessage(uri) },
                {"show-dashboard", (uri) => new ShowDashboardDeepLinkMessage(uri)},
                {"show-profile", (uri) => new ShowProfileDeepLinkMessage(uri)},
                {"show-career", (uri) => new ShowCareerDeepLinkMessage(uri)},
                {"show-achievements", (uri) => new ShowAchievementsDeepLinkMessage(uri)},
                {"show-achievement-detail", (uri) => new ShowAchievementDetailDeepLinkMessage(uri)},
                {"show-visited-countries", (uri) => new ShowVisitedCountriesDeeplinkMessage(uri)},
                {"show-route", (uri) => new ShowRouteDeepLinkMessage(uri)},
                {"show-routes", (uri) => new ShowRoutesDeepLinkMessage(uri)},
                {"connect-strava", (uri) => new ConnectStravaDeepLinkMessage(uri)},
                {"connect-companion", (uri) => new ConnectCompanionDeepLinkMessage(uri)},
                {"show-search", (uri) => new ShowSearchDeepLinkMessage(uri)},
                {"show-workout-detail", (uri) => new ShowWorkoutDetailDeepLinkMessage(uri)},
                {"show-weekly-goals", (uri) => new ShowWeeklyGoalsDeepLinkMessage(uri)},
                {"show-quest-log", (uri) => new ShowQuestLogDeepLinkMessage(uri)},
                {"show-about-app", (uri) => new ShowAboutAppDeepLinkMessage(uri)},
                {"show-loyalty-programme", (uri) => new ShowLoyaltyProgrammeDeepLinkMessage(uri)},
                {"show-workout-collection", (uri) => new ShowWorkoutCollectionDeepLinkMessage(uri)},
                {"show-route-collection", (uri) => new ShowRouteCollectionDeepLinkMessage(uri)},
                {"show-friends", (uri) => new ShowFriendsDeepLinkMessage(uri)},
                {"teleport-to-friend", (uri) => new TeleportToFriendDeepLinkMessage(uri)},
                {"accept-event-invitation", (uri) => new AcceptEventInvitationDeepLinkMessage(uri)},
                {"reject-event-invitation", (uri) => new RejectEventInvitationDeepLinkMessage(uri)},
                {"accept-friend-request", (uri) => new AcceptFriendRequestDeepLinkMessage(uri)},
                {"reject-friend-request", (uri) => new RejectFriendRequestDeepLinkMessage(uri)},
                {"show-global-challenge", (uri) => new ShowGlobalChallengeDetailDeepLinkMessage(uri)},
                {"show-power-control-workout", (uri) => new ShowPowerControlWorkoutDeepLinkMessage(uri)},
                {"show-slope-control-workout", (uri) => new ShowSlopeControlWorkoutDeepLinkMessage(uri)},
                {"show-user-statistics", (uri) => new ShowUserStatisticsDeepLinkMessage(uri)},
                {"show-video", (uri) => new ShowVideoDeepLinkMessage(uri)},
                {"show-website", (uri) => new ShowWebsiteDeepLinkMessage(uri)},
                {"show-long-term-challenge", (uri) => new ShowLongTermChallengeDetailDeepLinkMessage(uri)},
                {"show-route-segments-trophies", (uri) => new ShowRouteSegmentsTrophiesDeeplinkMessage(uri)},
                {"go-to", (uri) => new GoToAddressDeeplinkMessage(uri)},
                {"upload-workout", (uri) => new UploadWorkoutDeepLinkMessage(uri)},
                {"sync-external-provider", (uri) => new SyncExternalProviderDeepLinkMessage(uri)},
                {"show-club-detail", (uri) => new ShowClubDetailDeepLinkMessage(uri)},
                {"show-club-challenge-detail", (uri) => new ShowClubChallengeDeepLinkMessage(uri)},
                {"show-community-detail", (uri) => new ShowCommunityDetailDeepLinkMessage(uri)},
                {ApproveGroupJoinRequestDeepLinkMessage.UriHostAction, (uri) => new ApproveGroupJoinRequestDeepLinkMessage(uri)},
                {"decline-group-join-request", (uri) => new DeclineGroupJoinRequestDeepLinkMessage(uri)},
                {"show-riders-portal", (uri) => new ShowRidersPortalDeepLinkMessage(uri)},
                {"start-tutorial-ride", (uri) => new StartTutorialRideDeepLinkMessage(uri)},
                {"start-app-tour", (uri) => new StartAppTourDeepLinkMessage(uri)}
            };

        /// <summary>
        /// The receiver is required, but analyticEventManager may be null, in which case
        /// TrackDeepLink sends nothing.
        /// </summary>
        public DeepLinkProcessor(IDeepLinkReceiver receiver, IEventAggregator messenger, IAnalyticEventManager analyticEventManager) : base(messenger, true)
        {
            this.receiver = receiver ?? throw new ArgumentNullException(nameof(receiver));
            this.analyticEventManager = analyticEventManager;

            // Subscribing before reading LastReceivedDeepLink covers both cases: a link the
            // receiver already delivered is picked up below, and later links arrive through the
            // handler. The earlier link does not raise ExternalDeepLinkReceived.
            this.receiver.DeepLinkReceived += DeepLinkReceived;

            // TryCreate returns false for a null string, so a receiver with no previous link
            // leaves PendingDeepLink null.
            if (Uri.TryCreate(this.receiver.LastReceivedDeepLink, UriKind.Absolute, out var uri) &&
                IsSupportedDeepLink(uri))
            {
                this.PendingDeepLink = uri;
            }
        }

        /// <summary>
        /// Raised after a supported link has been stored as pending; subscribers get the raw URI,
        /// not a resolved message.
        /// </summary>
        public event Action<Uri> ExternalDeepLinkReceived;

        /// <summary>
        /// True if a supported deeplink was received and is pending to be resolved by the receiver.
        /// </summary>
        public bool HasPendingDeepLink => this.PendingDeepLink != null;

        /// <summary>
        /// The deeplink that was received and is pending to be resolved by the receiver.
        /// </summary>
        public Uri PendingDeepLink { get; private set; }

        /// <summary>
        /// Discards the pending deeplink to prevent it from being resolved in the future.
        /// </summary>
        public void DiscardPendingDeepLink()
        {
            // Only an actual discard is logged, but the property is cleared unconditionally.
            if (this.PendingDeepLink != null)
            {
                Log.Debug("Pending deeplink discarded [Uri: {Uri}]", BaseSydenorDeepLinkMessage.ToLogSafeString(this.PendingDeepLink));
            }
            this.PendingDeepLink = null;
        }

        /// <summary>
        /// Returns true only when a message was resolved and published, and false on any exception.
        /// Analytics are sent only when logAnalytics is set. The finally block clears a matching
        /// pending link whether or not processing succeeded, so a failing pending link is not
        /// retried.
        /// </summary>
        public bool ProcessDeepLink(Uri uri, bool logAnalytics = false)
        {
            try
            {
                IDeepLinkMessage msg = ResolveDeepLink(uri);
                if (logAnalytics)
                {
                    this.TrackDeepLink(msg, uri);
                }

                // TrackDeepLink catches its own exceptions, so analytics failures cannot stop the
                // message from being published.
                this.messenger.PublishOnUIThread(msg);
                Log.Debug("Deeplink message published [Uri: {Uri}, MessageType: {MessageType}]", BaseSydenorDeepLinkMessage.ToLogSafeString(uri), msg.GetType().Name);
                return true;
            }
            catch (ArgumentNullException ex)
            {
                // A null uri from ResolveDeepLink lands here. This catch must stay ahead of the
                // general one, because ArgumentNullException derives from ArgumentException, and
                // the general branch reads uri.Host, which would fail on a null uri.
                Log.Error(ex, ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                // An ArgumentException for a link whose host is exactly "FB" returns false without
                // an error log. Every other failure is logged.
                if (!(ex is ArgumentException) || uri.Host != "FB")
                {
                    Log.Error(ex, ex.Message);
                }
                return false;
            }
            finally
            {
                // System.Uri overloads == to compare by value, so a separately built but equal URI
                // also clears the pending link.
                if (uri == this.PendingDeepLink)
                {
                    this.DiscardPendingDeepLink();
                }
            }
        }

        /// <summary>
        /// Detaches from the receiver so it no longer calls into a disposed processor.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            this.receiver.DeepLinkReceived -= DeepLinkReceived;
        }

        /// <summary>
        /// Null and relative URIs are rejected before Scheme is read, since reading Scheme on a
        /// relative Uri throws.
        /// </summary>
        public bool IsSupportedDeepLink(Uri uri)
        {
            // The scheme comparison is an exact, case-sensitive string match against
            // "com.sydenor".
            return uri != null && uri.IsAbsoluteUri && uri.Scheme == "com.sydenor";
        }

        /// <summary>
        /// Short-circuits to false when nothing is pending. Pending links are always processed with
        /// analytics tracking.
        /// </summary>
        public bool ProcessPendingDeepLink()
        {
            return this.HasPendingDeepLink && ProcessDeepLink(this.PendingDeepLink, true);
        }

        /// <summary>
        /// Sends an analytics event named after the message's UriHost, carrying the URI's query
        /// parameters. Any synchronous failure is logged as a warning and swallowed.
        /// </summary>
        private void TrackDeepLink(IDeepLinkMessage msg, Uri uri)
        {
            if (analyticEventManager == null || msg == null)
            {
                return;
            }

            try
            {
                var parameters = BaseSydenorDeepLinkMessage.ParseQueryParameters(uri);
                var dataCollector = analyticEventManager.CreateEventDataCollector<DeepLinkAnalyticsEventDataCollector>()
                    .WithName(msg.UriHost)
                    .WithParameters(parameters);

                // The send is started here and is not awaited by this method.
                dataCollector.SendAsync().AsyncCall();
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to track deeplink analytics for '{Host}'.", uri?.Host);
            }
        }

        /// <summary>
        /// The newest supported link replaces any existing pending one, so the latest link wins,
        /// and the replaced link appears in the info log.
        /// </summary>
        private void DeepLinkReceived(string uriString)
        {
            if (!Uri.TryCreate(uriString, UriKind.Absolute, out var uri) || !IsSupportedDeepLink(uri))
            {
                // When TryCreate fails, uri is null, so ?. is needed. Only the scheme and length
                // are logged, not the raw string.
                Log.Warn("Received deeplink ignored, not a supported sydenor deeplink [Scheme: {Scheme}, Length: {Length}]", uri?.Scheme, uriString?.Length ?? 0);
                return;
            }

            Log.Info("Received deeplink set as pending [Uri: {Uri}, PreviousPending: {PreviousPending}]", BaseSydenorDeepLinkMessage.ToLogSafeString(uri), BaseSydenorDeepLinkMessage.ToLogSafeString(this.PendingDeepLink));
            this.PendingDeepLink = uri;
            this.ExternalDeepLinkReceived?.Invoke(uri);
        }

        /// <summary>
        /// Throws ArgumentNullException for null, or ArgumentException for an unsupported scheme or
        /// unknown host. ProcessDeepLink relies on these exception types to choose how it logs.
        /// </summary>
        private IDeepLinkMessage ResolveDeepLink(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            if (!IsSupportedDeepLink(uri))
            {
                throw new ArgumentException($"Cannot process deeplink if url is not a sydenor deeplink: {uri.OriginalString}");
            }

            var deeplinkSimpleHost = uri.Host;
            // Lowercasing lets a host such as "Show-Garage" match the key "show-garage".
            deeplinkSimpleHost = deeplinkSimpleHost.ToLower();

            // For example, "login-by-token" is found in the first table. "show-garage" misses the
            // first table and is found in the second. An unknown host gets null from
            // GetValueOrDefault and throws below.
            var deeplink = this.deeplinkMessages.TryGetValue(deeplinkSimpleHost, out var messageBuilder) ? messageBuilder : this.authDeeplinkMessages.GetValueOrDefault(deeplinkSimpleHost);

            if (deeplink == null)
            {
                throw new ArgumentException($"Cannot process deeplink: '{deeplinkSimpleHost}' does not map to any of supported deep link action");
            }

            // The message constructor runs here and may throw, for instance when group-id is
            // missing from an approve-group-join-request link.
            return deeplink(uri);
        }

        /// <summary>
        /// Returns true only when the host is in the authenticated table and not in the
        /// unauthenticated one. An unknown host returns false instead of throwing, while null or
        /// unsupported URIs throw as in ResolveDeepLink.
        /// </summary>
        public bool IsUserAuthenticatedDeepLink(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            if (!IsSupportedDeepLink(uri))
            {
                throw new ArgumentException($"Cannot process deeplink if url is not a sydenor deeplink: {uri.OriginalString}");
            }

            var deeplinkSimpleHost = uri.Host;
            deeplinkSimpleHost = deeplinkSimpleHost.ToLower();

            return !this.deeplinkMessages.ContainsKey(deeplinkSimpleHost) &&
                   this.authDeeplinkMessages.ContainsKey(deeplinkSimpleHost);
        }
    }
}
