/*
 * Typed base for deep-link resolvers. MessageType exposes T so a caller can choose the resolver
 * that matches a message.
 */
namespace Sydenor.UI.Sys.UserDeepLink
{
    using System;
    using Sydenor.Backend.Http.DeepLink.Messages;

    public abstract class DeepLinkMessageResolverBase<T> : IDeeplinkMessageResolver where T : BaseSydenorDeepLinkMessage
    {
        public Type MessageType => typeof(T);

        protected abstract void Resolve(T message);

        /// <summary>
        /// The cast throws InvalidCastException when the message is not a T.
        /// </summary>
        void IDeeplinkMessageResolver.Resolve(BaseSydenorDeepLinkMessage baseMessage) => Resolve((T)baseMessage);
    }
}
