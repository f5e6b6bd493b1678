/*
 * Handles one deep link message type, given by MessageType, through Resolve.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.UI.Sys.UserDeepLink
{
    public interface IDeeplinkMessageResolver
    {
        Type MessageType { get; }

        void Resolve(BaseSydenorDeepLinkMessage baseMessage);
    }
}
