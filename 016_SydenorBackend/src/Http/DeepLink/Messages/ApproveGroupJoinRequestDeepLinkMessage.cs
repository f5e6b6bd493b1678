/*
 * Builds the typed message for the approve-group-join-request deep link, which requires both a
 * group-request-id and a group-id query parameter. The public UriHostAction constant is also the
 * key under which DeepLinkProcessor registers this factory.
 */
using System;

namespace Sydenor.Backend.Http.DeepLink.Messages
{
    public class ApproveGroupJoinRequestDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "approve-group-join-request";
        private const string GroupRequestIdParameterCaption = "group-request-id";
        private const string GroupIdParameterCaption = "group-id";

        public string GroupRequestId { get; }
        public string GroupId { get; }

        public ApproveGroupJoinRequestDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);
            // A missing parameter throws ArgumentException, so ProcessDeepLink returns false and
            // publishes nothing. The request id is checked before the group id, so when both are
            // missing only the request id is reported.
            if (!TryGetParameter(parameters, GroupRequestIdParameterCaption, out string groupRequestId))
            {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{GroupRequestIdParameterCaption}' in the url: {uri.OriginalString}");
            }
            if (!TryGetParameter(parameters, GroupIdParameterCaption, out string groupId))
            {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{GroupIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            this.GroupRequestId = groupRequestId;
            this.GroupId = groupId;
        }
    }
}
