// Stand-in for BestHTTP.SignalRCore.JsonProtocol (BestHTTP): SignalR's JSON hub protocol. The
// hub connection stand-in speaks it through the ASP.NET Core client's Newtonsoft.Json protocol and
// uses this encoder for the arguments it sends and the values its handlers receive.
using System;

namespace BestHTTP.SignalRCore
{
    public sealed class JsonProtocol : IProtocol
    {
        public JsonProtocol(IEncoder encoder)
        {
            Encoder = encoder ?? throw new ArgumentNullException(nameof(encoder));
        }

        public IEncoder Encoder { get; }
    }
}
