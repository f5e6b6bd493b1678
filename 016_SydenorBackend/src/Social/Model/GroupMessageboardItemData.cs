/*
 * Converts a user-written message board post into a model. The author contract is mapped to a
 * public user profile through ToUserPublicProfile, and each content preview is wrapped in
 * ContentPreviewItemData. It sits inside GroupMessageboardEntryData when the entry is a user
 * message.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content.Response.Common;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Util;

namespace Sydenor.Backend.Social.Model {
    public class GroupMessageboardItemData {
        public string Id { get; }
        public string GroupId { get; }
        public IPublicUserProfile Author { get; }
        public string Content { get; }
        public DateTime CreatedAt { get; }

        public List<ContentPreviewItemData> ContentPreviews { get; }

        public GroupMessageboardItemData(GroupMessageboardItemContractData contractData) {
            if (contractData == null) {
                throw new ArgumentNullException(nameof(contractData));
            }

            Id = contractData.Id;
            GroupId = contractData.GroupId;
            // No null check guards Author here, so the contract must carry one.
            Author = contractData.Author.ToUserPublicProfile();
            Content = contractData.Content;
            CreatedAt = contractData.CreatedAt;

            // A null preview list becomes an empty one, so consumers can iterate without checking
            // for null.
            ContentPreviews = contractData.ContentPreviews?
                .ConvertAll(cp => new ContentPreviewItemData(cp)) ??
                new List<ContentPreviewItemData>();
        }
    }
}
