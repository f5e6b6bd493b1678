using MPCommon.Messages;

namespace MPCommon
{
    /// <summary>
    /// The application-side hook that supplies this rider's data and consumes the data of other
    /// riders.
    /// </summary>
    public interface IRouteClientWorker
    {
        ConnectionLimitationStatus ConnectionLimitation { get; }
        RoomId RoomId { get; }

        /// <summary>
        /// Event to overload, when new rider info is required
        /// </summary>
        void FillRiderInfo(RiderInfoMessage msg);

        void FillRidersRuntimeData(RidersRuntimeDataMessage msg);
        void UpdateRidersInfo(RidersInfoMessage msg);
        /// <summary>
        /// The worker adds the ids of riders it has no info for to infoRequestMsg. Only those ids
        /// are requested.
        /// </summary>
        void UpdateRidersRuntimeData(RidersRuntimeDataMessage msg, RidersInfoRequestMessage infoRequestMsg);
        void ReceiveKudos(KudosDataMessage msg);

        /// <summary>
        /// Sets latency
        /// </summary>
        void UpdateLatency(int latency);
    }
}
