/*
 * Lists the new-user tutorial steps in the order they run. Each entry has a step type and two
 * screen types. TutorialManager reads a required screen and a navigate-to screen from each entry
 * and takes the entries first in, first out.
 */
using System.Collections.Generic;

namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public static class NewUserTutorialQueueFactory
    {
        /// <summary>
        /// Each call builds a new queue, so every caller consumes its own copy.
        /// </summary>
        public static Queue<NewUserTutorialModel> CreateAvailableTutorialsQueue()
        {
            var queue = new Queue<NewUserTutorialModel>();
            // The second screen of each entry is the first screen of the next, so the steps chain
            // Home → UserMenu → UserProfile → Home → Challenges → Routes → Events → Workouts →
            // Social → NewContent → Home. The last step, Outro, starts and ends on Home. Moving an
            // entry breaks this chain.
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.HomeIntroToUserProfile, TutorialScreenType.Home, TutorialScreenType.UserMenu));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.UserProfileMenuToUserProfile, TutorialScreenType.UserMenu, TutorialScreenType.UserProfile));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.UserProfileToHome, TutorialScreenType.UserProfile, TutorialScreenType.Home));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.HomeToChallenges, TutorialScreenType.Home, TutorialScreenType.Challenges));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.ChallengesToRoutes, TutorialScreenType.Challenges, TutorialScreenType.Routes));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.RoutesToEvents, TutorialScreenType.Routes, TutorialScreenType.Events));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.EventsToWorkouts, TutorialScreenType.Events, TutorialScreenType.Workouts));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.WorkoutsToSocial, TutorialScreenType.Workouts, TutorialScreenType.Social));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.SocialToNew, TutorialScreenType.Social, TutorialScreenType.NewContent));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.NewToOutro, TutorialScreenType.NewContent, TutorialScreenType.Home));
            queue.Enqueue(new NewUserTutorialModel(NewUserTutorialType.Outro, TutorialScreenType.Home, TutorialScreenType.Home));
            return queue;
        }
    }
}
