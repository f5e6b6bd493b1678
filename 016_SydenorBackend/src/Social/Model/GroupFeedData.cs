/*
 * Wraps one page of the group feed. Each item is converted to GroupFeedItemData, a null list
 * becomes an empty one, and the paging cursors must be present or GroupFeedCursorsData throws.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model
{
    public class GroupFeedData
    {
        public List<GroupFeedItemData> Data { get; set; }
        public GroupFeedCursorsData Cursors { get; set; }
        
        public GroupFeedData(GroupFeedContractData contract)
        {
            Data = contract.Data?.Select(d => new GroupFeedItemData(d)).ToList() ?? new List<GroupFeedItemData>();
            Cursors = new GroupFeedCursorsData(contract.Cursors);
        }
    }
}
