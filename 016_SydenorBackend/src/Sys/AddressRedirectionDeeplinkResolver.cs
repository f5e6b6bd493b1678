using System;
using System.Threading.Tasks;

namespace Sydenor.Backend.Sys
{
    public static class AddressRedirectionDeeplinkResolver
    {
        /// <summary>
        /// Gets deeplink that navigates to route detail.
        /// </summary>
        /// /// <param name="routeId">Id of the route to show detail for.</param>
        public static string GetGoToRouteDetailDeeplink(int routeId)
        {
            // Integer ids need no escaping.
            return $"com.sydenor://go-to?path=RouteDetailScreen&parameters[route-id]={routeId}";
        }

        /// <summary>
        /// Opens route detail screen with detail of the selected route.
        /// </summary>
        public static async Task GoToRouteDetail(int routeId)
        {
            var action = new RemoteAppAction(GetGoToRouteDetailDeeplink(routeId));
            await action.Process();
        }

        /// <summary>
        /// Opens tab with route list for "Choose route" flow.
        /// </summary>
        public static async Task GoToRouteTab()
        {
            var action = new RemoteAppAction("com.sydenor://go-to?path=DashboardScreen&parameters[active-tab]=RouteTab");
            await action.Process();
        }

        /// <summary>
        /// Gets deeplink that navigates to event detail.
        /// </summary>
        /// /// <param name="eventId">Id of the event to show detail for.</param>
        public static string GetGoToEventDetailDeeplink(string eventId)
        {
            // The id is appended unescaped; it must hold no characters that break the query
            // string.
            return "com.sydenor://go-to?path=EventDetailScreen&parameters[event-id]=" + eventId;
        }

        /// <summary>
        /// Opens event detail screen with detail of the selected event.
        /// </summary>
        public static async Task GoToEventDetail(string eventId)
        {
            var action = new RemoteAppAction(GetGoToEventDetailDeeplink(eventId));
            await action.Process();
        }

        /// <summary>
        /// Opens tab with event list for "Choose event" flow.
        /// </summary>
        public static async Task GoToEventTab()
        {
            var action = new RemoteAppAction("com.sydenor://go-to?path=DashboardScreen&parameters[active-tab]=EventTab");
            await action.Process();
        }

        /// <summary>
        /// Gets deeplink that navigates to event invitation detail
        /// </summary>
        /// /// <param name="invitationId">Id of the event invitation to show detail for.</param>
        public static string GetGoToEventInvitationDetailDeeplink(string invitationId)
        {
            // Appended unescaped, like the event id.
            return "com.sydenor://go-to?path=EventInvitationDetailScreen&parameters[event-invitation-id]=" + invitationId;
        }

        /// <summary>
        /// Opens event invitation detail screen with detail of the selected event invitation.
        /// </summary>
        public static async Task GoToEventInvitationDetail(string invitationId)
        {
            var action = new RemoteAppAction(GetGoToEventInvitationDetailDeeplink(invitationId));
            await action.Process();
        }

        /// <summary>
        /// Gets deeplink that navigates to training plan detail
        /// </summary>
        /// /// <param name="trainingPlanId">Id of the training plan to show detail for.</param>
        public static string GetGoToTrainingPlanDetailDeeplink(int trainingPlanId)
        {
            return $"com.sydenor://go-to?path=TrainingPlanDetailScreen&parameters[training-plan-id]={trainingPlanId}";
        }
        /// <summary>
        /// Opens training plan detail screen with detail of the selected training plan.
        /// </summary>
        public static async Task GoToTrainingPlanDetail(int trainingPlanId)
        {
            var action = new RemoteAppAction(GetGoToTrainingPlanDetailDeeplink(trainingPlanId));
            await action.Process();
        }

        /// <summary>
        /// Gets the deeplink for power control workout detail screen
        /// </summary>
        public static string GetGoToPowerControlWorkoutDetailDeeplink()
        {
            return "com.sydenor://go-to?path=PowerControlWorkoutDetailScreen";
        }

        /// <summary>
        /// Opens screen with detail of power control workouts (ERG workouts).
        /// </summary>
        public static async Task GoToPowerControlWorkoutDetail()
        {
            var action = new RemoteAppAction(GetGoToPowerControlWorkoutDetailDeeplink());
            await action.Process();
        }

        /// <summary>
        /// Gets the deeplink for slope control workout detail screen
        /// </summary>
        public static string GetGoToSlopeControlWorkoutDetailDeeplink()
        {
            return "com.sydenor://go-to?path=SlopeControlWorkoutDetailScreen";
        }


        /// <summary>
        /// Opens screen with detail of slope control (ERG simulation) workouts.
        /// </summary>
        public static async Task GoToSlopeControlWorkoutDetail()
        {
            var action = new RemoteAppAction(GetGoToSlopeControlWorkoutDetailDeeplink());
            await action.Process();
        }

        /// <summary>
        /// Gets the deeplink for long term challenge detail screen
        /// </summary>
        public static string GetGoToLongTermChallengeDetailDeeplink(string longTermChallengeId = null)
        {
            // Without an id the link opens the challenge screen with no specific challenge.
            if(longTermChallengeId != null)
            {
                return "com.sydenor://go-to?path=LongTermChallengeDetailScreen&parameters[long-term-challenge-id]=" + longTermChallengeId;
            }
            return "com.sydenor://go-to?path=LongTermChallengeDetailScreen";
        }

        /// <summary>
        /// Opens screen with detail of long term challenges.
        /// </summary>
        public static async Task GoToLongTermChallengeDetail(string? longTermChallengeId = null)
        {
            var action = new RemoteAppAction(GetGoToLongTermChallengeDetailDeeplink(longTermChallengeId));
            await action.Process();
        }

        /// <summary>
        /// Gets the deeplink for global challenge detail screen
        /// </summary>
        public static string GetGoToGlobalChallengeDetailDeeplink(string globalChallengeId = null)
        {
            // A null id gives the screen link without a parameter; an empty string still adds an
            // empty parameter.
            if (globalChallengeId != null)
            {
                return "com.sydenor://go-to?path=GlobalChallengeDetailScreen&parameters[global-challenge-id]=" + globalChallengeId;
            }
            return "com.sydenor://go-to?path=GlobalChallengeDetailScreen";
        }

        /// <summary>
        /// Opens screen with detail of global challenges.
        /// </summary>
        public static async Task GoToGlobalChallengeDetail(string? globalChallengeId = null)
        {
            var action = new RemoteAppAction(GetGoToGlobalChallengeDetailDeeplink(globalChallengeId));
            await action.Process();
        }
        
        /// <summary>
        /// Gets the deeplink for workout detail screen
        /// </summary>
        public static string GetGoToWorkoutDetailDeeplink(int workoutId)
        {
            return $"com.sydenor://go-to?path=WorkoutDetailScreen&parameters[workout-id]={workoutId}";
        }

        /// <summary>
        /// Opens screen with detail of the workout.
        /// </summary>
        public static async Task GoToWorkoutDetail(int workoutId)
        {
            var action = new RemoteAppAction(GetGoToWorkoutDetailDeeplink(workoutId));
            await action.Process();
        }

        /// <summary>
        /// Gets the deeplink for the achievement detail screen.
        /// </summary>
        public static string GetGoToAchievementDetailDeeplink(string achievementId)
        {
            return "com.sydenor://go-to?path=AchievementDetailScreen&parameters[achievement-id]=" + achievementId;
        }

        /// <summary>
        /// Opens the achievement detail screen for the specified achievement.
        /// </summary>
        public static async Task GoToAchievementDetail(string achievementId)
        {
            var action = new RemoteAppAction(GetGoToAchievementDetailDeeplink(achievementId));
            await action.Process();
        }

        /// <summary>
        /// Opens the achievements overview screen.
        /// </summary>
        public static async Task GoToAchievementsOverview()
        {
            var action = new RemoteAppAction("com.sydenor://go-to?path=AchievementsScreen");
            await action.Process();
        }
        
        /// <summary>
        /// Gets the deeplink for the challenge details screen.
        /// </summary>
        public static string GetGoToChallengeDetailDeeplink(string challengeId)
        {
            // The id is escaped, unlike event and achievement ids.
            return "com.sydenor://go-to?path=ChallengeDetailScreen&parameters[challenge-id]=" + Uri.EscapeDataString(challengeId);
        }

        /// <summary>
        /// Opens the challenge details screen for the specified challenge.
        /// </summary>
        public static async Task GoToChallengeDetail(string challengeId)
        {
            var action = new RemoteAppAction(GetGoToChallengeDetailDeeplink(challengeId));
            await action.Process();
        }
        
        /// <summary>
        /// Gets the deeplink for the collection detail screen.
        /// </summary>
        public static string GetGoToCollectionDetailDeeplink(string slug, string type, string? searchForWorkoutId = null)
        {
            // Slug and type are escaped; a null value throws from Uri.EscapeDataString.
            var deeplink = "com.sydenor://go-to?path=CollectionDetailScreen&parameters[collection-slug]=" + Uri.EscapeDataString(slug) +
                   "&parameters[collection-type]=" + Uri.EscapeDataString(type);
            // Null or empty skips the workout-selection parameter.
            if (!string.IsNullOrEmpty(searchForWorkoutId))
            {
                deeplink += "&parameters[workout-selection-id]=" + Uri.EscapeDataString(searchForWorkoutId);
            }

            return deeplink;
        }

        /// <summary>
        /// Opens the collection detail screen for the specified collection.
        /// </summary>
        public static async Task GoToCollectionDetail(string slug, string type)
        {
            // Never passes a workout id, so this path never preselects a workout.
            var action = new RemoteAppAction(GetGoToCollectionDetailDeeplink(slug, type));
            await action.Process();
        }
    }
}
