/*
 * Message identifiers stored as a 16-bit short. Client and route messages sit below 128, while the
 * admin server request and responses start at 128.
 */
namespace MPCommon.Messages
{
    public enum MessageType : short
    {
        ConnectRequest = 1,

        ConnectRefused = 2,

        RiderInfo = 9,

        RidersInfo = 10,

        RidersInfoRequest = 11,

        RidersRuntimeData = 12,

        SplitResults = 13,

        SplitResultsRequest = 14,

        KudosData = 15,
        
        #region Server messages

        AdminServerRequest = 128,

        AdminServerResponse = 129,

        AdminServerInfoResponse = 130

        #endregion
    }
}
