/*
 * Turns a group messageboard contract into a list of wrapped items plus paging cursors. A null
 * contract throws, a null item list becomes an empty list, and missing cursors leave Next and
 * Previous null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model
{
    public class GroupMessageboardData
    {
        public List<GroupMessageboardItemData> Data { get; }
        public string Next { get; }
        public string Previous { get; }

        public GroupMessageboardData(GroupMessageboardContractData contractData)
        {
            if (contractData == null)
                throw new ArgumentNullException(nameof(contractData));

            Data = contractData.Data?.Select(item => new GroupMessageboardItemData(item)).ToList() ?? new List<GroupMessageboardItemData>();
            Next = contractData.Cursors?.Next;
            Previous = contractData.Cursors?.Previous;
        }
    }
}
