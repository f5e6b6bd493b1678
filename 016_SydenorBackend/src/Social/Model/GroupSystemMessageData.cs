/*
 * Converts a group system message contract into an immutable model: variant, text, group, creation
 * time and previews. It serves as the system-message payload of a message board entry.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model {
    public class GroupSystemMessageData {
        public string Id { get; }
        public string GroupId { get; }
        public GroupSystemMessageVariant Variant { get; }
        public string Text { get; }
        public DateTime CreatedAt { get; }

        public List<ContentPreviewItemData> ContentPreviews { get; }

        public GroupSystemMessageData(GroupSystemMessageContractData contractData) {
            if (contractData == null) {
                throw new ArgumentNullException(nameof(contractData));
            }

            Id = contractData.Id;
            GroupId = contractData.GroupId;
            Variant = contractData.Variant;
            Text = contractData.Text;
            CreatedAt = contractData.CreatedAt;

            // A null preview list is replaced with an empty list, so ContentPreviews is never
            // null.
            ContentPreviews = contractData.ContentPreviews?
                .ConvertAll(cp => new ContentPreviewItemData(cp)) ??
                new List<ContentPreviewItemData>();
        }
    }
}
