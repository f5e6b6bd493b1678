/*
 * Message for the extend-trial link; it requires a non-blank campaign-id, keeps it as text, and
 * throws ArgumentException otherwise.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class ExtendTrialDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "extend-trial";

        private const string CampaignIdParameterCaption = "campaign-id";

        public string CampaignId { get; }
        
        public ExtendTrialDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // "campaign-id=" with an empty value fails in the same way as a missing key.
            if (!TryGetParameter(parameters, CampaignIdParameterCaption, out var campaignId))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{CampaignIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            CampaignId = campaignId;
        }
    }
}
