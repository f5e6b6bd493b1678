/*
 * Builds one club chat group for a single author. The constructor fills the name, time, avatar and
 * level badge from the first message and adds its text as a label in the content container.
 * AppendMessage and PrependMessage add more labels for messages whose author id matches the first
 * stored message, keeping the label order and the messageData order the same. The report hook gets
 * the root element and the live message list, triggered by a long press on mobile and by the
 * report button elsewhere.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Career;
using Sydenor.Backend.Social.Club.Chat;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Elements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChatMessage : UitkTemplateScript
    {
        private const string MessageTextUssClassName = "message__text";

        private readonly VisualElement messages;

        private readonly List<ClubChatMessageViewModel> messageData = new();

        public IReadOnlyList<ClubChatMessageViewModel> MessageData => messageData;

        public ClubChatMessage(VisualElement root, ClubChatMessageViewModel data,
            Action<VisualElement, List<ClubChatMessageViewModel>> reportAction, CareerManager careerManager) : base(
            root)
        {
            // Lets code that holds only the VisualElement reach this object through userData.
            root.userData = this;
            // Append and Prepend compare authors against messageData[0], so the list must hold
            // this first entry before either is called.
            messageData.Add(data);

            root.AssertQ<Label>("Username").text = data.UserName;
            SetDateTime(data);
            root.AssertQ<RemoteImage>("AvatarImage").Url = data.ProfileImageUrl;

            var levelBadge = root.AssertQ<LevelBadge>();

            // A message with no career level hides the badge instead of showing a level.
            if (data.AuthorCareerLevel != null)
            {
                levelBadge.SetLevel(data.AuthorCareerLevel.GetLevelModel(careerManager));
            }
            else
            {
                levelBadge.SetDisplay(false);
            }
            
            messages = root.AssertQ("ContentMessages");
            // Clears whatever the template already holds, so the container has only message
            // labels.
            messages.Clear();

            var messageContent = new Label
            {
                text = data.Content
            };
            messageContent.AddToClassList(MessageTextUssClassName);

            messages.Add(messageContent);

            var reportButton = root.AssertQ<Button>("ReportButton");
            // With no report callback, reporting is not offered on any platform.
            if (reportAction == null)
            {
                reportButton.SetDisplay(false);
            }
            else
            {
                if (global::PeldaRia.Common.Platform.IsMobile)
                {
                    reportButton.SetDisplay(false);
                    // On mobile the button is hidden and a long press anywhere on the group
                    // triggers the report.
                    root.AddManipulator(new LongPressManipulator(ReportPressAction(root, messageData, reportAction),
                        500, 10f));
                }
                else
                {
                    reportButton.Clicked(() => ReportPressAction(root, messageData, reportAction)?.Invoke(), "reportuser");
                }
            }
        }
        
        /// <summary>
        /// Wraps the callback in a parameterless Action. The list captured is the same instance as
        /// messageData, so a report also covers messages added after setup.
        /// </summary>
        private Action ReportPressAction(VisualElement root, List<ClubChatMessageViewModel> messageData, Action<VisualElement, List<ClubChatMessageViewModel>> reportAction)
        {
            return () =>
            {
                reportAction?.Invoke(root, messageData);
            };
        }

        private void SetDateTime(ClubChatMessageViewModel data)
        {
            // Today's messages show only the time, such as "9:05". Older ones show the culture's
            // short date, the time and a trailing space.
            var localCreatedAt = data.CreatedAt.ToLocalTime();
            Root.AssertQ<Label>("DateTime").text = localCreatedAt.Date == DateTime.Now.Date
                ? localCreatedAt.ToString("H:mm")
                : $"{localCreatedAt:d} {localCreatedAt:H:mm} ";
        }

        public void AppendMessage(ClubChatMessageViewModel newData)
        {
            // Do not append if author is different
            if (newData.AuthorId != messageData[0].AuthorId)
                return;

            messageData.Add(newData);

            var messageContent = new Label
            {
                text = newData.Content
            };
            messageContent.AddToClassList(MessageTextUssClassName);

            messages.Add(messageContent);
        }

        public void PrependMessage(ClubChatMessageViewModel newData)
        {
            // Do not prepend if author is different
            if (newData.AuthorId != messageData[0].AuthorId)
                return;

            messageData.Insert(0, newData);

            var messageContent = new Label
            {
                text = newData.Content
            };
            messageContent.AddToClassList(MessageTextUssClassName);

            messages.Insert(0, messageContent);
            // The header time is switched to the message that is now on top.
            SetDateTime(newData);
        }
    }
}
