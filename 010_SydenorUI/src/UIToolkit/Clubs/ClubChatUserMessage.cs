/*
 * Renders a run of consecutive chat messages from one author as a single block. The header shows
 * name, avatar, an optional level badge and a timestamp, followed by one rich-text label per
 * message. The constructor fills the header from the first message and wires moderation: report
 * takes precedence over delete, and on mobile the action becomes a long press on the whole block
 * instead of a button. AppendMessage and PrependMessage grow the block at either end. They ignore
 * messages from other authors and keep MessageData in the same order as the labels.
 */
using Sydenor.Backend.Social.Club.Chat;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using System;
using System.Collections.Generic;
using Sydenor.Backend.Career;
using Sydenor.UI.Career.Levels;
using UnityEngine.UIElements;

#nullable enable

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChatUserMessage : UitkTemplateScript, IClubChatMessage
    {
        private const string MessageTextUssClassName = "message__text";
        private const string RichTextLabelClassName = "rich-text-label";
        public IReadOnlyList<ClubChatMessageViewModel> MessageData => messageData;

        private readonly VisualElement messages;
        /// <summary>
        /// The report and delete callbacks receive this same live list, so messages appended or
        /// prepended later are included when they fire. Index 0 is the earliest message shown and
        /// defines the block's author.
        /// </summary>
        private readonly List<ClubChatMessageViewModel> messageData = new();

        public ClubChatUserMessage(
            VisualElement root,
            ClubChatMessageViewModel data,
            Action<VisualElement, List<ClubChatMessageViewModel>>? reportAction,
            Action<VisualElement, List<ClubChatMessageViewModel>>? deleteMessageAction,
            CareerManager careerManager)
            : base(root)
        {
            // Stored on the element, as ClubChatMessage does, so the chat finds the group from it.
            root.userData = this;
            messageData.Add(data);

            var usernameLabel = root.AssertQ<Label>("Username");
            usernameLabel.text = data.UserName;

            // SetDateTime reads the label through Root, which the base constructor has already
            // set.
            SetDateTime(data);

            var avatarImage = root.AssertQ<Common.Elements.Image.RemoteImage>("AvatarImage");
            avatarImage.Url = data.ProfileImageUrl;

            // This uses Q rather than AssertQ, so a template without a badge is allowed. A null
            // career level hides the badge instead of leaving it empty.
            var levelBadge = root.Q<Common.Elements.Career.LevelBadge>();
            if (levelBadge != null)
            {
                if (data.AuthorCareerLevel != null)
                {
                    levelBadge.SetLevel(data.AuthorCareerLevel.GetLevelModel(careerManager));
                }
                else
                {
                    levelBadge.SetDisplay(false);
                }
            }

            // This is kept in a field because AppendMessage and PrependMessage add their labels to
            // it later.
            messages = root.AssertQ("ContentMessages");
            messages.Clear();

            var dateLabel = new Label();
            dateLabel.AddToClassList(MessageTextUssClassName);
            dateLabel.AddToClassList(RichTextLabelClassName);
            Sydenor.UI.UIToolkit.Social.ContentPreviewHelper.ApplyEnrichedTextWithLinks(dateLabel, data.Content, data.ContentPreviews);

            messages.Add(dateLabel);

            // The button is optional. When both actions are null it is hidden and no long press is
            // added, so the block offers no moderation.
            var multiActionButton = root.Q<UnityEngine.UIElements.Button>("MultiActionButton");
            if (multiActionButton != null)
            {
                if (reportAction == null && deleteMessageAction == null)
                {
                    multiActionButton.SetDisplay(false);
                }
                else
                {
                    // Delete is wired only when reportAction is null, so the block offers at most
                    // one action, and report wins when both are given.
                    if (reportAction != null)
                    {
                        if (global::PeldaRia.Common.Platform.IsMobile)
                        {
                            multiActionButton.SetDisplay(false);
                            // On mobile the button is hidden, and a long press anywhere on the
                            // block root triggers the report.
                            root.AddManipulator(new LongPressManipulator(ReportPressAction(root, messageData, reportAction),
                                500, 10));
                        }
                        else
                        {
                            multiActionButton.Clicked(() =>
                            {
                                ReportPressAction(root, messageData, reportAction)?.Invoke();
                            }, "reportuser");
                        }
                    }
                    else if (deleteMessageAction != null)
                    {
                        if (global::PeldaRia.Common.Platform.IsMobile)
                        {
                            multiActionButton.SetDisplay(false);
                            root.AddManipulator(new LongPressManipulator(DeleteMessageAction(root, messageData,
                                    deleteMessageAction),
                                500, 10));
                        }
                        else
                        {
                            multiActionButton.Clicked(() =>
                            {
                                DeleteMessageAction(root, messageData, deleteMessageAction)?.Invoke();
                            }, "deletemessage");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The result is never null: it always returns a closure, and the closure invokes the
        /// action only if it is non-null.
        /// </summary>
        private Action? ReportPressAction(VisualElement root, List<ClubChatMessageViewModel> messageData, Action<VisualElement, List<ClubChatMessageViewModel>>? reportAction)
        {
            return () => reportAction?.Invoke(root, messageData);
        }

        private Action? DeleteMessageAction(VisualElement root, List<ClubChatMessageViewModel> messageData, Action<VisualElement, List<ClubChatMessageViewModel>>? deleteAction)
        {
            return () => deleteAction?.Invoke(root, messageData);
        }

        private void SetDateTime(ClubChatMessageViewModel data)
        {
            // The time is converted to local before comparing with today. A message from today
            // shows only the time, for example "9:05", while older messages show the short date
            // before the time.
            var dateTime = data.CreatedAt.ToLocalTime();
            var dateLabel = Root.AssertQ<Label>("DateTime");
            dateLabel.text = dateTime.Date == DateTime.Now.Date ? $"{dateTime:H:mm}" : $"{dateTime:d} {dateTime:H:mm} ";
        }

        public void AppendMessage(ClubChatMessageViewModel newData)
        {
            // A message from a different author is dropped without error and the block stays
            // unchanged.
            if (newData.AuthorId != messageData[0].AuthorId) return;

            messageData.Add(newData);

            var dateLabel = new Label();
            dateLabel.AddToClassList(MessageTextUssClassName);
            dateLabel.AddToClassList(RichTextLabelClassName);
            Sydenor.UI.UIToolkit.Social.ContentPreviewHelper.ApplyEnrichedTextWithLinks(dateLabel, newData.Content, newData.ContentPreviews);
            messages.Add(dateLabel);
        }

        public void PrependMessage(ClubChatMessageViewModel newData)
        {
            if (newData.AuthorId != messageData[0].AuthorId) return;

            // The new message goes to index 0 of both the list and the labels. The header
            // timestamp is then reset from it, so the header shows the earliest time.
            // AppendMessage leaves the timestamp as it was.
            messageData.Insert(0, newData);

            var dateLabel = new Label();
            dateLabel.AddToClassList(MessageTextUssClassName);
            dateLabel.AddToClassList(RichTextLabelClassName);
            Sydenor.UI.UIToolkit.Social.ContentPreviewHelper.ApplyEnrichedTextWithLinks(dateLabel, newData.Content, newData.ContentPreviews);
            messages.Insert(0, dateLabel);
            SetDateTime(newData);
        }
    }
}
