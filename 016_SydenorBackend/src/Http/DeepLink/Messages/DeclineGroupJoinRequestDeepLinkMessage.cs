/*
 * Message for declining a group join request. Both the request id and the group id are required,
 * and a missing or blank value for either makes construction throw.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    
    public class DeclineGroupJoinRequestDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "decline-group-join-request";

        private const string GroupRequestIdParameterCaption = "group-request-id";
        private const string GroupIdParameterCaption = "group-id";
        
        public string GroupRequestId { get; }
        public string GroupId { get; }

        public DeclineGroupJoinRequestDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            // Parsing here also fills UuId when the link carries a uuid parameter.
            var parameters = ParseParametersFromUri(uri);
            // The request id is checked first, so a link missing both ids reports only
            // group-request-id in its error.
            if (!TryGetParameter(parameters, GroupRequestIdParameterCaption, out var groupRequestId))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{GroupRequestIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            if (!TryGetParameter(parameters, GroupIdParameterCaption, out var groupId))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{uri.Host}'. Missing parameter: '{GroupIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            this.GroupRequestId = groupRequestId;
            this.GroupId = groupId;
        }
    }
}
