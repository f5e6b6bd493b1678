/*
 * Deep link message for the upload-workout action; it carries only the action and URI given to the
 * base.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Workout.Deeplink
{
    public class UploadWorkoutDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public new const string UriHostAction = "upload-workout";

        public UploadWorkoutDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
