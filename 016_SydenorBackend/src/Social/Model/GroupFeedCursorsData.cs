/*
 * Copies the next and previous paging cursors used by both the feed page and the comments page. A
 * null contract throws ArgumentNullException.
 */
using System;

namespace Sydenor.Backend.Social.Model
{
    public class GroupFeedCursorsData
    {
        public string Next { get; set; }
        public string Previous { get; set; }
        
        public GroupFeedCursorsData(SoldeTia.Bff.Model.Response.GroupFeedCursorsContractData contract)
        {
            if (contract == null) throw new ArgumentNullException(nameof(contract));
            
            Next = contract.Next;
            Previous = contract.Previous;
        }
    }
}
