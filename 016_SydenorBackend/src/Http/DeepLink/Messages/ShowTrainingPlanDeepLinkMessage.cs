/*
 * Message for a training plan link whose required training-plan-id must parse as an int.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class ShowTrainingPlanDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-training-plan";
        private const string TrainingPlanIdParameterCaption = "training-plan-id";
        
        public int TrainingPlanId { get; }
        
        public ShowTrainingPlanDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // A value like "12abc", or one beyond the int range, throws the same missing-parameter
            // error as an absent key.
            if (!TryGetParameterAsInt(parameters, TrainingPlanIdParameterCaption, out var trainingPlanId))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{TrainingPlanIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            this.TrainingPlanId = trainingPlanId;
        }
    }
}
