/*
 * Flattens a club messageboard entry, which carries either a system message or a user message,
 * into one view model for chat display. The constructor chooses the branch from IsSystemMessage
 * and copies only that branch's fields. For system messages, AuthorId, UserName, ProfileImageUrl
 * and AuthorCareerLevel stay null. For user messages, IsSystemMessage stays false and
 * SystemMessageVariant keeps its default value.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Career;
using Sydenor.Backend.Social.Model;

namespace Sydenor.Backend.Social.Club.Chat
{
    public class ClubChatMessageViewModel
    {
        public string Id { get; }
        public string GroupId { get; }
        public string AuthorId { get; }
        public string UserName { get; private set; }
        public string ProfileImageUrl { get; private set; }
        public CareerSubLevelData AuthorCareerLevel { get; private set; }
        public string Content { get; }
        public DateTime CreatedAt { get; }

        /// <summary>
        /// Holds the source message's list reference, so changes made to that list show through
        /// here.
        /// </summary>
        public List<ContentPreviewItemData> ContentPreviews { get; }


        // System message
        public bool IsSystemMessage { get; }

        public SoldeTia.Bff.Model.Response.GroupSystemMessageVariant SystemMessageVariant { get; }

        public ClubChatMessageViewModel(GroupMessageboardEntryData data)
        {
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Only the selected payload is read; a system entry never touches data.UserMessage,
            // and a user entry never touches data.SystemMessage.
            if (data.IsSystemMessage)
            {
                var systemMessage = data.SystemMessage;
                IsSystemMessage = true;
                SystemMessageVariant = systemMessage.Variant;
                Id = systemMessage.Id;
                GroupId = systemMessage.GroupId;
                Content = systemMessage.Text;
                CreatedAt = systemMessage.CreatedAt;
                ContentPreviews = systemMessage.ContentPreviews;
            }
            else
            {
                var message = data.UserMessage;
                Id = message.Id;
                GroupId = message.GroupId;
                // The author id is taken from the author's FirebaseUid.
                AuthorId = message.Author.FirebaseUid;
                UserName = message.Author.Username;
                ProfileImageUrl = message.Author.ProfileImageUrl;
                AuthorCareerLevel = message.Author.CareerLevel;
                Content = message.Content;
                CreatedAt = message.CreatedAt;
                ContentPreviews = message.ContentPreviews;
            }
        }
    }
}
