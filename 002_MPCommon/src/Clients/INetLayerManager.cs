using LiteNetLib;

namespace MPCommon.Clients
{
    /// <summary>
    /// Wraps the network layer. Poll dispatches at most maxEvents events to the listener given to
    /// Start.
    /// </summary>
    public interface INetLayerManager
    {
        void Start(INetEventListener listener);

        void Poll(int maxEvents);

        void Stop();

        INetClientController Connect(Model.ConnectionInfo ci);

        /// <summary>
        /// Returns the controller of the current connection.
        /// </summary>
        INetClientController GetClientController();
    }
}
