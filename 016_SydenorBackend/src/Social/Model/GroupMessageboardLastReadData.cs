/*
 * Holds the cursor of the last read message board position and the count of unread messages after
 * it, both taken from the contract.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model {
    public class GroupMessageboardLastReadData {
        public string Cursor { get; }
        public long UnreadCount { get; }

        public GroupMessageboardLastReadData(GroupMessageboardLastReadContractData contractData) {
            if (contractData == null) {
                throw new ArgumentNullException(nameof(contractData));
            }

            Cursor = contractData.Cursor;
            UnreadCount = contractData.UnreadCount;
        }
    }
}
