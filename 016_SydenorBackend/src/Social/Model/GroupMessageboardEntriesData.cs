/*
 * Builds one page of message board entries from a contract. It drops entries whose payload does
 * not match their type, wraps the rest, and records the earliest creation time and the paging
 * cursors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model {
    public class GroupMessageboardEntriesData {
        public List<GroupMessageboardEntryData> Items { get; }
        public string Next { get; }
        public string Previous { get; }
        public DateTime? OldestAt { get; }

        public GroupMessageboardEntriesData(GroupMessageboardEntriesContractData contractData) {
            if (contractData == null) {
                throw new ArgumentNullException(nameof(contractData));
            }

            // Filtering first guarantees that the entry constructor, which throws on a mismatch,
            // never throws here. A null item list becomes an empty list.
            Items = contractData.Items?
                .Where(IsValidEntry)
                .Select(item => new GroupMessageboardEntryData(item))
                .ToList() ?? new List<GroupMessageboardEntryData>();

            // For entries at 10:00 and 09:30, OldestAt is 09:30; with no entries it is null.
            OldestAt = Items.Count > 0 ? Items.Min(item => item.CreatedAt) : (DateTime?)null;

            // Missing cursors leave both Next and Previous null.
            Next = contractData.Cursors?.Next;
            Previous = contractData.Cursors?.Previous;
        }
        /// <summary>
        /// A null entry yields a null Type, which falls to the default arm and counts as invalid.
        /// </summary>
        private static bool IsValidEntry(GroupMessageboardEntryContractData entry) => entry?.Type switch {
            GroupMessageboardEntryType.UserMessage => entry.UserMessage != null,
            GroupMessageboardEntryType.SystemMessage => entry.SystemMessage != null,
            _ => false
        };
    }
}
