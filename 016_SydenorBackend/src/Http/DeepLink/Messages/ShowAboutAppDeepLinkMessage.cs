/*
 * Message for the show-about-app link, with an optional integer parameter read into
 * ShouldAnimateRateButton.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;

    public class ShowAboutAppDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-about-app";
        public const string AnimateRateButtonParameterName = "animate-rate-button";

        public bool ShouldAnimateRateButton { get; private set; }

        public ShowAboutAppDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            if (TryGetParameterAsInt(
                ParseParametersFromUri(uri),
                AnimateRateButtonParameterName,
                out var shouldAnimateRateButton))
            {
                // Only the value 1 turns the flag on; 0, 2 or a non-number leave it false, and a
                // missing parameter never throws.
                ShouldAnimateRateButton = shouldAnimateRateButton == 1;
            }
        }
    }
}
