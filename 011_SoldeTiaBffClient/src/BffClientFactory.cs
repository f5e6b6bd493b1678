/*
 * Builds each typed BFF client the same way: check the executor and options, wrap both in a new
 * RestClient, and pass that RestClient with the same options object to the concrete client,
 * returned as its interface. The check runs before anything is built. A null executor, null
 * options or a null or empty BffUrlHost therefore fails the call with ArgumentNullException, and
 * no client or RestClient is created. Each call makes its own RestClient, so clients from separate
 * calls share only the executor and options objects the caller passed in. The class keeps no
 * state, so its methods can be called in any order.
 */
using SoldeTia.Bff.Client.Common;
using SoldeTia.Bff.Client.Rest;
using System;

namespace SoldeTia.Bff.Client
{
    /// <summary>
    /// Factory for BFF clients
    /// </summary>
    public static class BffClientFactory
    {
        /// <summary>
        /// Every Create method below has this same two-step shape: ClientSetupCheck first, then a
        /// fresh RestClient bound to the executor and options, handed along with options to the
        /// concrete client.
        /// </summary>
        public static IBffTutorialRideClient CreateTutorialRideClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            // The options reference goes to both the RestClient and the client. The shown clients
            // read options.BffUrlHost from it each time they build a request, rather than copying
            // it at construction.
            ClientSetupCheck(executor, options); return new BffTutorialRideClient(new RestClient(executor, options), options);
        }

        public static IBffChallengeClient CreateChallengeClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffChallengeClient(new RestClient(executor, options), options);
        }

        public static IBffClubChallengeClient CreateClubChallengeClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffClubChallengeClient(new RestClient(executor, options), options);
        }

        public static IBffHealthClient CreateHealthClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffHealthClient(new RestClient(executor, options), options);
        }

        public static IBffFriendsClient CreateFriendsClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffFriendsClient(new RestClient(executor, options), options);
        }

        public static IBffEventsClient CreateEventsClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffEventsClient(new RestClient(executor, options), options);
        }

        public static IBffNotificationsClient CreateNotificationsClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffNotificationsClient(new RestClient(executor, options), options);
        }

        public static IBffGlobalChallengeClient CreateGlobalChallengeClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffGlobalChallengeClient(new RestClient(executor, options), options);
        }

        public static IBffLongTermChallengeClient CreateLongTermChallengeClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffLongTermChallengeClient(new RestClient(executor, options), options);
        }

        public static IBffWorkoutsClient CreateWorkoutsClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffWorkoutsClient(new RestClient(executor, options), options);
        }

        public static IBffRoutesClient CreateRoutesClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffRoutesClient(new RestClient(executor, options), options);
        }

        public static IBffTrainingPlansClient CreateTrainingPlansClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffTrainingPlansClient(new RestClient(executor, options), options);
        }

        public static IBffUserClient CreateUserClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            // BffUrlHost must already be set on the options when this is called, because
            // ClientSetupCheck looks at it here, at creation time, and not on later requests.
            ClientSetupCheck(executor, options); return new BffUserClient(new RestClient(executor, options), options);
        }

        public static IBffMultiplayerDataClient CreateMultiplayerDataClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffMultiplayerDataClient(new RestClient(executor, options), options);
        }

        /// <summary>
        /// The activity client builds its upload-URL, virtual-partner and media routes under
        /// BffUrlHost. Of its methods, only the media persist call sends a POST with a body.
        /// </summary>
        public static IBffActivityClient CreateActivityClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffActivityClient(new RestClient(executor, options), options);
        }

        public static IBffMiscClient CreateMiscClient(IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffMiscClient(new RestClient(executor, options), options);
        }

        /// <summary>
        /// The achievement client only issues GET requests, to "achievements" and
        /// "achievements/country-progress" under BffUrlHost.
        /// </summary>
        public static IBffAchievementClient CreateAchievementClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffAchievementClient(new RestClient(executor, options), options);
        }

        public static IBffContentClient CreateContentClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffContentClient(new RestClient(executor, options), options);
        }

        public static IBffRecommendationClient CreateRecommendationClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffRecommendationClient(new RestClient(executor, options), options);
        }

        public static IBffLoadingScreensClient CreateLoadingScreensClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffLoadingScreensClient(new RestClient(executor, options), options);
        }

        public static IBffCareerClient CreateCareerClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffCareerClient(new RestClient(executor, options), options);
        }

        public static IBffWalletClient CreateWalletClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffWalletClient(new RestClient(executor, options), options);
        }

        public static IBffQuestsClient CreateQuestsClient(
           IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffQuestsClient(new RestClient(executor, options), options);
        }

        public static IBffPersonalRecordsClient CreatePersonalRecordsClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffPersonalRecordsClient(new RestClient(executor, options), options);
        }

        public static IBffTermsOfServiceClient CreateTermsOfServiceClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffTermsOfServiceClient(new RestClient(executor, options), options);
        }

        public static IBffAvatarClient CreateAvatarClient(IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffAvatarClient(new RestClient(executor, options), options);
        }

        public static IBffWeeklyGoalsClient CreateWeeklyGoalsClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffWeeklyGoalsClient(new RestClient(executor, options), options);
        }

        public static IBffRateBoxClient CreateRateBoxClient(IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffRateBoxClient(new RestClient(executor, options), options);
        }

        public static IBffTrainingCalendarClient CreateTrainingCalendarClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffTrainingCalendarClient(new RestClient(executor, options), options);
        }

        public static IBffSubscriptionClient CreateSubscriptionClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffSubscriptionClient(new RestClient(executor, options), options);
        }

        public static IBffFeatureFlagClient CreateFeatureFlagsClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffFeatureFlagClient(new RestClient(executor, options), options);
        }

        public static IBffSocialClient CreateSocialClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            ClientSetupCheck(executor, options); return new BffSocialClient(new RestClient(executor, options), options);
        }

        public static IBffZwiftClient CreateZwiftClient(
            IBffOperationExecutor executor, BffClientOptions options)
        {
            // Calling a Create method twice, even with the same arguments, gives two distinct
            // client objects, each wrapping its own RestClient.
            ClientSetupCheck(executor, options); return new BffZwiftClient(new RestClient(executor, options), options);
        }

        /// <summary>
        /// Shared guard for every factory method. It checks executor, then options, then the host,
        /// so with both arguments null the exception names "executor".
        /// </summary>
        private static void ClientSetupCheck(IBffOperationExecutor executor, BffClientOptions options)
        {
            executor = executor ?? throw new ArgumentNullException(nameof(executor));
            options = options ?? throw new ArgumentNullException(nameof(options));

            // The options null check runs first, so reading BffUrlHost here never dereferences a
            // null options. Both null and "" are rejected.
            if (string.IsNullOrEmpty(options.BffUrlHost))
            {
                // nameof(options.BffUrlHost) yields just "BffUrlHost", so the exception's
                // ParamName is the property name rather than "options".
                throw new ArgumentNullException(nameof(options.BffUrlHost));
            }
        }
    }
}
