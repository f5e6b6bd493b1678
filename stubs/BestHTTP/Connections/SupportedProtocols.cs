// Stand-in for BestHTTP.Connections.SupportedProtocols (BestHTTP): the protocol a URI's scheme
// names.
namespace BestHTTP.Connections
{
    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
    }
}
