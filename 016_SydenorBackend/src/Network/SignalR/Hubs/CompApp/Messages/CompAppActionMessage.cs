/*
 * Messages for incoming app actions. The base holds only the action type, and the generic subclass
 * adds a read-only typed Data value, given directly or parsed from a JSON string.
 */
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages
{
    public class CompAppActionMessage
    {
        public CompAppIncomingActionType Action { get; }
        
        public CompAppActionMessage(CompAppIncomingActionType action)
        {
            Action = action;
        }
    }

    public class CompAppActionMessage<T> : CompAppActionMessage
    {
        public T Data { get; }

        public CompAppActionMessage(CompAppIncomingActionType action, T data) : base(action)
        {
            Data = data;
        }
        
        /// <summary>
        /// Parses data with JsonUtils.ToObject&lt;T&gt; and then chains to the typed constructor,
        /// so both paths store Data the same way.
        /// </summary>
        public CompAppActionMessage(CompAppIncomingActionType action, string data) : this(action, JsonUtils.ToObject<T>(data))
        {
        }
    }
}
