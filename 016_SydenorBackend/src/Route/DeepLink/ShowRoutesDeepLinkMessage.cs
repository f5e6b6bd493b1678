/*
 * Represents a "show-routes" deep link that carries no parameters beyond the URI passed to its
 * base message.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Route.DeepLink
{
    public class ShowRoutesDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "show-routes";

        public ShowRoutesDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
        }
    }
}
