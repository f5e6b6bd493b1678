// Stand-in for BestHTTP.SignalRCore.IProtocol (BestHTTP): the hub protocol a connection speaks,
// with the encoder it uses for arguments.
namespace BestHTTP.SignalRCore
{
    public interface IProtocol
    {
        IEncoder Encoder { get; }
    }
}
