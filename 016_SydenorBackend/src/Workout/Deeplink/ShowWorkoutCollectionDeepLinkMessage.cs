/*
 * Collection deep link message tagged with the "Workout" collection type. The base takes the URI
 * first and the action second.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Workout.Deeplink
{
    public class ShowWorkoutCollectionDeepLinkMessage : BaseShowCollectionDeepLinkMessage
    {
        public new const string UriHostAction = "show-workout-collection";

        public override string CollectionType => "Workout";

        public ShowWorkoutCollectionDeepLinkMessage(Uri uri) : base(uri, UriHostAction)
        {

        }
    }
}
