/*
 * Deep link message for the show-power-control-workout action; it only passes the action and URI
 * to the base and reads no parameters.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Workout.Deeplink
{
    public class ShowPowerControlWorkoutDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public new const string UriHostAction = "show-power-control-workout";

        public ShowPowerControlWorkoutDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
           
        }
    }
}
