/*
 * Maps one group-feed post contract to the backend model. It copies ids, the pinned flag,
 * timestamps and the comment count, converts the author with ToUserPublicProfile, and builds each
 * content preview and each recent comment with their own model constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Util;

namespace Sydenor.Backend.Social.Model
{
    public class GroupFeedItemData
    {
        public string Id { get; set; }
        public string GroupId { get; set; }
        public IPublicUserProfile Author { get; set; }
        public string Content { get; set; }
        public string ParentId { get; set; }
        public bool IsPinned { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Taken as reported by the contract, not computed from RecentComments.
        /// </summary>
        public int CommentsCount { get; set; }
        public List<ContentPreviewItemData> ContentPreviews { get; set; }
        public List<GroupFeedCommentItemData> RecentComments { get; set; }

        public GroupFeedItemData(GroupFeedItemContractData contract)
        {
            if (contract == null) throw new ArgumentNullException(nameof(contract));
            
            Id = contract.Id;
            GroupId = contract.GroupId;
            Author = contract.Author.ToUserPublicProfile();
            Content = contract.Content;
            ParentId = contract.ParentId;
            IsPinned = contract.IsPinned;
            CreatedAt = contract.CreatedAt;
            UpdatedAt = contract.UpdatedAt;
            CommentsCount = contract.CommentsCount;
            // Both lists default to empty when the contract sends null. A null entry inside
            // RecentComments makes GroupFeedCommentItemData throw ArgumentNullException and aborts
            // the whole item.
            ContentPreviews = contract.ContentPreviews?.Select(cp => new ContentPreviewItemData(cp)).ToList() ?? new List<ContentPreviewItemData>();
            RecentComments = contract.RecentComments?.Select(c => new GroupFeedCommentItemData(c)).ToList() ?? new List<GroupFeedCommentItemData>();
        }
    }
}
