/*
 * Wraps one page of group-feed comments: the reported total, each comment converted to
 * GroupFeedCommentItemData, and the paging cursors. A null Data list becomes empty, but null
 * Cursors throw from GroupFeedCursorsData.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model
{
    public class GroupFeedCommentsData
    {
        public List<GroupFeedCommentItemData> Data { get; set; }
        public int Total { get; set; }
        public GroupFeedCursorsData Cursors { get; set; }

        public GroupFeedCommentsData(GroupFeedCommentsContractData contract)
        {
            Total = contract.Total;
            Data = contract.Data?.Select(d => new GroupFeedCommentItemData(d)).ToList() ?? new List<GroupFeedCommentItemData>();
            Cursors = new GroupFeedCursorsData(contract.Cursors);
        }
    }
}
