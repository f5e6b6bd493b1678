/*
 * Renders one system message in the club chat as a single rich-text label whose colour depends on
 * the message variant. The constructor rejects null data, records that data as the only entry of
 * MessageData, and replaces the contents of ContentMessages with the label. It then applies the
 * enriched text with link previews. When any previews come back, submitting on the message
 * background runs the first preview's navigate action.
 */
using Sydenor.Backend.Social.Club.Chat;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Sys;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

#nullable enable

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChatSystemMessage : UitkTemplateScript, IClubChatMessage
    {
        private const string MessageTextUssClassName = "message__text";
        private const string RichTextLabelClassName = "rich-text-label";

        public IReadOnlyList<ClubChatMessageViewModel> MessageData => messageData;

        private readonly List<ClubChatMessageViewModel> messageData = new();

        public ClubChatSystemMessage(VisualElement root, ClubChatMessageViewModel data) : base(root)
        {
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // The list only ever holds this one message, because no method here adds to it.
            messageData.Add(data);

            var contentMessages = root.AssertQ("ContentMessages");
            contentMessages.Clear();

            var dateLabel = new Label();
            dateLabel.AddToClassList(MessageTextUssClassName);
            dateLabel.AddToClassList(RichTextLabelClassName);
            dateLabel.style.color = GetTextColor(data.SystemMessageVariant);

            var previewItems = Sydenor.UI.UIToolkit.Social.ContentPreviewHelper.ApplyEnrichedTextWithLinks(dateLabel, data.Content, data.ContentPreviews);
            contentMessages.Add(dateLabel);

            // Only the first preview's action is bound to submit; any further previews get no
            // handler here.
            if (previewItems.Count > 0)
            {
                var firstAction = previewItems[0].NavigateAction;
                root.AssertQ("MessageBackground").RegisterCallback<NavigationSubmitEvent>(_ =>
                {
                    firstAction.Process().AsyncCall();
                });
            }
        }

        /// <summary>
        /// Success and Highlight get their own colours. Every other variant falls back to Muted.
        /// </summary>
        private static Color GetTextColor(GroupSystemMessageVariant variant) => variant switch
        {
            GroupSystemMessageVariant.Success => Colors.Design3.Text.Positive,
            GroupSystemMessageVariant.Highlight => Colors.Design3.Text.Accent,
            _ => Colors.Design3.Text.Muted,
        };
    }
}
