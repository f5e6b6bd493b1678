using LiteNetLib;

namespace MPCommon.Clients
{
    /// <summary>
    /// Wraps the network layer. Poll dispatches the pending events to the listener given to Start
    /// (LiteNetLib 2.1.5 polls all pending events, so maxEvents sets no limit there).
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
