/*
 * New-user tutorial steps, each named as a move from one screen to another, ending in Outro.
 */
namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public enum NewUserTutorialType
    {
        HomeIntroToUserProfile,
        UserProfileMenuToUserProfile,
        UserProfileToHome,
        HomeToChallenges,
        ChallengesToRoutes,
        RoutesToEvents,
        EventsToWorkouts,
        WorkoutsToSocial,
        SocialToNew,
        NewToOutro,
        Outro
    }
}
