using MPCommon.Messages;

namespace MPCommon
{
    /// <summary>
    /// Extends the route worker with split results for online races.
    /// </summary>
    public interface IOnlineRaceClientWorker : IRouteClientWorker
    {
        /// <summary>
        /// Update split results in worker
        /// </summary>
        void UpdateSplitResults(SplitResultsMessage msg, RidersInfoRequestMessage infoRequestMsg);

        /// <summary>
        /// Request splits results from hook
        /// </summary>
        /// <returns>request Id. If is less than 0, sending is unmeasured</returns>
        short RequestSplitResults();

        /// <summary>
        /// Event to overload
        /// </summary>
        /// <param name="msg"></param>
        void FillSplitResults(SplitResultsMessage msg);
    }
}
