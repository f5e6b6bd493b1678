/*
 * Deep link message for the show-workouts action; it carries only the action and URI given to the
 * base.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Workout.Deeplink
{
    public class ShowWorkoutsDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public new const string UriHostAction = "show-workouts";

        public ShowWorkoutsDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
