/*
 * A received deep link: its URI host and scheme, the full URI, and an id.
 */
using System;

namespace Sydenor.Backend.Http.DeepLink.Messages
{
    public interface IDeepLinkMessage
    {
        string UriHost { get; }
        string UriScheme { get; }
        Uri OriginalUri { get; }
        string UuId { get; }
    }
}
