/*
 * Builds a deep-link message for the login-by-token action and extracts the required token
 * parameter from the link into CustomToken.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Auth
{
   public class LoginByCustomTokenDeepLinkMessage : BaseSydenorDeepLinkMessage
   {
      public const string UriHostAction = "login-by-token";
      private const string TokenParameterName = "token";

      public string CustomToken { get; }

      public LoginByCustomTokenDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
      {
         // A missing token throws during construction, so no message object exists without the
         // parameter having been found.
         if (!TryGetParameter(ParseParametersFromUri(uri), TokenParameterName, out string token))
         {
            throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'. Missing parameter: 'token' in the url: {uri.OriginalString}");
         }
         CustomToken = token;
      }
   }
}
