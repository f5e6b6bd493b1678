/*
 * Maps one group-feed comment contract onto the backend model. It converts the author through
 * ToUserPublicProfile and builds each content preview with ContentPreviewItemData. A null contract
 * is rejected with ArgumentNullException before any field is read.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Util;

namespace Sydenor.Backend.Social.Model
{
    public class GroupFeedCommentItemData
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public IPublicUserProfile Author { get; set; }
        public string Content { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public List<ContentPreviewItemData> ContentPreviews { get; set; }

        public GroupFeedCommentItemData(GroupFeedCommentItemContractData contract)
        {
            if (contract == null) throw new ArgumentNullException(nameof(contract));

            Id = contract.Id;
            ParentId = contract.ParentId;
            Author = contract.Author.ToUserPublicProfile();
            Content = contract.Content;
            CreatedAt = contract.CreatedAt;
            UpdatedAt = contract.UpdatedAt;
            // A null preview list becomes an empty list. ConvertAll builds a new list, so the
            // model does not share the contract's list instance.
            ContentPreviews = contract.ContentPreviews?.ConvertAll(cp => new ContentPreviewItemData(cp)) ?? new List<ContentPreviewItemData>();
        }
    }
}
