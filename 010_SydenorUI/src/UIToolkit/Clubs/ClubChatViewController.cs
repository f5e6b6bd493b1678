/*
 * Renders a club chat's messages into a scrolling list and keeps that list in step with the chat
 * controller. MessageReceived sends the first page, older pages and newer messages to separate
 * handlers. The first page is built top-down, older pages are prepended bottom-up, and new
 * messages are appended. Consecutive messages from the same author within two minutes share one
 * element, and date and "new" separators are inserted between them. A loader element at the top
 * asks for the next older page when it scrolls into view, and loadingCts blocks a second request
 * until that page arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLog;
using Sydenor.Backend.Career;
using Sydenor.Backend.Social.Club.Chat;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChatViewController
    {
        protected static readonly ILogger Log = SydenorLogger.GetLogger();
        
        private readonly ScrollView scrollView;
        /// <summary>
        /// Holds message, separator and loader elements as direct children. Child order is display
        /// order, and the deletion and separator checks rely on it.
        /// </summary>
        private readonly VisualElement content;

        private readonly VisualTreeAsset messageAsset;
        private readonly VisualTreeAsset systemMessageAsset;
        private readonly VisualTreeAsset separatorAsset;
        private readonly VisualTreeAsset loaderAsset;
        private readonly string currentUserId;
        private readonly CareerManager careerManager;
        private readonly ClubChatController clubChatController;
        
        private readonly VisualElement topGradient;
        private readonly VisualElement bottomGradient;
        private readonly VisualElement backToPresentButton;

        /// <summary>
        /// Passed only to other users' messages, while deleteAction below is passed only to the
        /// current user's own messages.
        /// </summary>
        private readonly Action<VisualElement, List<ClubChatMessageViewModel>> reportAction;
        private readonly Action<VisualElement, List<ClubChatMessageViewModel>> deleteAction;
        private readonly Func<bool> canMarkAsRead;
        
        /// <summary>
        /// Slack, in layout units, used by the edge checks. The auto-scroll check uses the larger
        /// value so a new message still pulls the view down when it is slightly above the end.
        /// </summary>
        private const float ScrollEdgeThreshold = 10f;
        private const float AutoScrollEdgeThreshold = 30f;
        
        /// <summary>
        /// Tagged with userData "loaderTop" so the separator checks, which treat a non-message with
        /// null userData as a separator, never take it for one.
        /// </summary>
        private VisualElement loaderAtTheTop;
        /// <summary>
        /// Non-null while an older-page request is outstanding. CheckLoaders will not start another
        /// request until OnOlderMessagesReceived sets this back to null.
        /// </summary>
        private CancellationTokenSource loadingCts;
        
        /// <summary>
        /// Number of user messages, counted from the newest, that lie below the "new" separator.
        /// Zero means no separator is shown.
        /// </summary>
        private int unreadMessagesCount;
        /// <summary>
        /// Running count of user messages already shown, starting from the newest. Older pages
        /// compare it with unreadMessagesCount to decide where the separator belongs.
        /// </summary>
        private int unreadMessagesLoaded;
        
        // =================================================================================================================
        //  INITIALIZATION
        // -----------------------------------------------------------------------------------------------------------------
        
        public ClubChatViewController(
            ScrollView scrollView,
            VisualElement content,
            VisualTreeAsset messageAsset,
            VisualTreeAsset systemMessageAsset,
            VisualTreeAsset separatorAsset,
            VisualTreeAsset loaderAsset,
            string currentUserId,
            CareerManager careerManager,
            ClubChatController clubChatController,
            VisualElement topGradient,
            VisualElement bottomGradient,
            VisualElement backToPresentButton = null,
            Action<VisualElement, List<ClubChatMessageViewModel>> reportAction = null,
            Action<VisualElement, List<ClubChatMessageViewModel>> deleteAction = null,
            Func<bool> canMarkAsRead = null)
        {
            this.scrollView = scrollView;
            this.content = content;
            
            this.messageAsset = messageAsset;
            this.systemMessageAsset = systemMessageAsset;
            this.separatorAsset = separatorAsset;
            this.loaderAsset = loaderAsset;
            this.currentUserId = currentUserId;
            this.careerManager = careerManager;
            this.clubChatController = clubChatController;
            
            this.topGradient = topGradient;
            this.bottomGradient = bottomGradient;
            this.backToPresentButton = backToPresentButton;

            this.reportAction = reportAction;
            this.deleteAction = deleteAction;
            
            // With no gate supplied, new messages are always marked as read.
            this.canMarkAsRead = canMarkAsRead ?? (() => true);
        }
        
        // =================================================================================================================
        //  EXTERNAL METHODS
        // -----------------------------------------------------------------------------------------------------------------
        
        public void MessageReceived(IReadOnlyList<ClubChatMessageViewModel> messages, ClubChatController.MessageFetchType type)
        {
            // Any other fetch type is ignored.
            if (type == ClubChatController.MessageFetchType.IsFirstPage)
            {
                SetInitialMessages(messages);
            }
            else if (type == ClubChatController.MessageFetchType.OlderFound)
            {
                OnOlderMessagesReceived(messages);
            }
            else if (type == ClubChatController.MessageFetchType.NewerFound)
            {
                OnNewMessagesReceived(messages);
            }
        }
        
        public void SetInitialMessages(IReadOnlyList<ClubChatMessageViewModel> messages, int unreadMessagesCount = 0)
        {
            this.unreadMessagesCount = unreadMessagesCount;
            unreadMessagesLoaded = 0;
            
            // Drops a loader from an earlier list so it can no longer trigger loading once the
            // content is rebuilt.
            loaderAtTheTop?.RemoveFromHierarchy();
            loaderAtTheTop = null;
            
            content.Clear();
            
            if (messages.Count == 0)
            {
                return;
            }
            
            // Heights exist only after layout, so the jump to the bottom waits for the next
            // geometry change. CheckLoaders then runs in case the loader is already visible
            // because the content is short.
            scrollView.contentContainer.RegisterCallbackOnce<GeometryChangedEvent>(_ =>
            {
                scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, float.MaxValue);
                CheckLoaders();
            });
            
            var total = CountUserMessages(messages);
            var remaining = total;
            for (var i = 0; i < messages.Count; i++)
            {
                // remaining is tested before it is decremented. With 5 user messages and
                // unreadMessagesCount 2, it reads 2 at the fourth user message, so the separator
                // leaves the last two below it. With unreadMessagesCount 0, remaining never
                // reaches 0 before a user message, so no separator appears.
                var addUnreadMessagesSeparator = !messages[i].IsSystemMessage && remaining == unreadMessagesCount;
                
                if (!messages[i].IsSystemMessage)
                {
                    remaining--;
                }
                
                // A "new" separator takes the place of a date separator at the same spot, so the
                // two are never stacked.
                if (addUnreadMessagesSeparator)
                {
                    content.Add(CreateNewSeparator());
                }
                else if (i > 0 && IsDayBreak(messages[i-1], messages[i]))
                {
                    content.Add(CreateDateSeparator(messages[i].CreatedAt.ToLocalTime()));
                }
                
                // Separators are added by this loop, so AppendMessage is told not to add date
                // separators of its own.
                AppendMessage(messages[i], false);
            }
            
            var lastMessageId = GetLastUserMessageId(messages);
            if (lastMessageId != null)
            {
                // This path marks messages as read without consulting canMarkAsRead.
                clubChatController.MarkMessagesAsRead(lastMessageId).AsyncCall();
            }
            
            // Only user messages count toward this. LoadOlderMessages is asked for 20 at a time,
            // so a page with fewer user messages adds no loader and stops further loading.
            if (total >= 20)
            {
                loaderAtTheTop = loaderAsset.CloneTree();
                loaderAtTheTop.userData = "loaderTop";
                content.Insert(0, loaderAtTheTop);
            }
            
            // Older pages continue the count from here.
            unreadMessagesLoaded = total;
        }

        public void MessageDeleted(string messageId)
        {
            var childList = content.ChildrenList();
            
            // A grouped element can hold several messages, so each element's MessageData is
            // searched for the id. A group that still holds other messages is rebuilt without
            // the deleted one.
            var child = childList.FirstOrDefault(element => 
                element.AttachedScript<ClubChatUserMessage>()?.MessageData.Any(m => m.Id == messageId) ?? false);
            
            if (child == null)
            {
                return;
            }
            
            // The id is used to find the element and its index, so a replacement can take the same
            // position.
            var index = childList.IndexOf(child);
            
            var remainingMessages = child.AttachedScript<ClubChatUserMessage>().MessageData
                .Where(m => m.Id != messageId).ToList();
            if (remainingMessages.Count > 0)
            {
                // The rebuilt group is created from the first remaining message and extended with
                // the rest. It replaces the old element in place, and no separator check is
                // needed.
                var replacement = (ClubChatUserMessage)CreateMessage(remainingMessages[0]);
                for (var i = 1; i < remainingMessages.Count; i++)
                {
                    replacement.AppendMessage(remainingMessages[i]);
                }
                content.RemoveAt(index);
                content.Insert(index, replacement.Root);
                return;
            }
            
            // Checked before removal, because the check looks at the neighbours at their current
            // indices.
            var deletePreviousSeparator = DeletePreviousSeparatorCheck(index);

            content.RemoveAt(index);
            
            if (deletePreviousSeparator)
            {
                // Removing the message at index shifts only later children, so index - 1 still
                // points at the separator.
                content.RemoveAt(index - 1);
            }
        }

        // =================================================================================================================
        //  MESSAGE HANDLING
        // -----------------------------------------------------------------------------------------------------------------
        
        private void OnOlderMessagesReceived(IReadOnlyList<ClubChatMessageViewModel> messages)
        {
            loaderAtTheTop?.RemoveFromHierarchy();
            loaderAtTheTop = null;
            // Clears the in-flight flag so CheckLoaders can request the next page.
            loadingCts = null;
            
            var total = CountUserMessages(messages);
            var needLoaderAtTheTop = total >= 20;
            
            // Keeps the same messages in view after prepending. For example, height 1000 and
            // offset 200 with a new height of 1600 gives offset 800.
            var oldHeight = content.layout.height;
            var oldPosition = scrollView.scrollOffset.y;
            scrollView.contentContainer.RegisterCallbackOnce<GeometryChangedEvent>(_ =>
            {
                var height = content.layout.height;
                scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, oldPosition + (height - oldHeight));
                CheckLoaders();
            });
            
            ClubChatUserMessage attacheUserMessage = null;
            
            ClubChatMessageViewModel previousMessage = null;
            
            // Walks from newest to oldest, inserting each item at position 0 so the final order
            // runs oldest-first.
            for (var i = messages.Count - 1; i >= 0; i--)
            {
                var data = messages[i];
                // Same rule as the first page, continued. If unreadMessagesLoaded equals
                // unreadMessagesCount before this message is counted, all unread messages are
                // already shown below it.
                var unreadMessagesSeparator = !data.IsSystemMessage && unreadMessagesLoaded == unreadMessagesCount;

                if (!data.IsSystemMessage)
                {
                    unreadMessagesLoaded++;
                }

                // previousMessage is null on the first pass, so the page's newest message is never
                // joined to, or separated from, the element already at the top.
                var dateBreakSeparator = IsDayBreak(previousMessage, data);
                
                var canBeMerged = !unreadMessagesSeparator 
                                  && !dateBreakSeparator 
                                  && CanBeMerged(data, previousMessage);
                
                if (canBeMerged)
                {
                    // CanBeMerged has just shown previousMessage to be a user message, so
                    // attacheUserMessage is the user element created for it.
                    attacheUserMessage.PrependMessage(data);
                    continue;
                }
                
                if (unreadMessagesSeparator)
                {
                    // Inserted before the message itself, so the separator ends up between this
                    // message and the newer ones.
                    content.Insert(0, CreateNewSeparator());
                }
                else if (dateBreakSeparator)
                {
                    // Labelled with the newer message's date, because the separator introduces the
                    // day that follows it.
                    content.Insert(0, CreateDateSeparator(previousMessage.CreatedAt.ToLocalTime()));
                }
                // Updated only when a new element is made, so merges are measured against the
                // newest message of the group being built.
                previousMessage = data;
                
                var message = CreateMessage(data);
                attacheUserMessage = message as ClubChatUserMessage;
                content.Insert(0, message.Root);
            }

            if (needLoaderAtTheTop)
            {
                loaderAtTheTop = loaderAsset.CloneTree();
                loaderAtTheTop.userData = "loaderTop";
                content.Insert(0, loaderAtTheTop);
            }
        }

        private void OnNewMessagesReceived(IReadOnlyList<ClubChatMessageViewModel> messages)
        {
            foreach (var data in messages)
            {
                AppendMessage(data);
            }

            // canMarkAsRead lets the caller hold off read receipts for live messages, for example
            // while the chat is not being viewed.
            if (canMarkAsRead())
            {
                var lastMessageId = GetLastUserMessageId(messages);
                if (lastMessageId != null)
                {
                    clubChatController.MarkMessagesAsRead(lastMessageId).AsyncCall();
                }
            }
        }
        
        // =================================================================================================================
        //  FURTHER LOADING
        // -----------------------------------------------------------------------------------------------------------------
       
        public void CheckLoaders()
        {
            // Starts a request only when the loader exists, overlaps the visible area and no
            // request is pending.
            if (loaderAtTheTop != null &&
                IsLoaderVisible(loaderAtTheTop) &&
                loadingCts == null)
            {
                loadingCts = new CancellationTokenSource();
                clubChatController.LoadOlderMessages(loadingCts.Token, 20).AsyncCall();
            }
        }
        
        // =================================================================================================================
        //  ELEMENT CREATION
        // -----------------------------------------------------------------------------------------------------------------

        private void AppendMessage(ClubChatMessageViewModel data, bool allowAddSeparator = true)
        {
            // Measured before the new element changes the content height. Own messages always
            // scroll to the bottom, even when the view is further up.
            var scrolledToBottomBeforeAppend = scrollView.verticalScroller.highValue - scrollView.verticalScroller.value <
                                               AutoScrollEdgeThreshold;
            if (scrolledToBottomBeforeAppend || data.AuthorId == currentUserId)
            {
                scrollView.contentContainer.RegisterCallbackOnce<GeometryChangedEvent>(_ => ScrollToBottom());
            }

            var lastChild = content.ChildrenList().LastOrDefault();
            var previousMessages = GetMessageData(lastChild);
            // The day break is tested against the last entry of the last element. If that element
            // is a separator or loader, GetMessageData returns null and no break or merge applies.
            var dateBreakSeparator = IsDayBreak(previousMessages?.LastOrDefault(), data);

            if (dateBreakSeparator == false)
            {
                // The merge is measured against the first entry of the last element's MessageData.
                var attachUserMessage = CanBeMerged(data, previousMessages?.FirstOrDefault());
                if (attachUserMessage)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    lastChild.AttachedScript<ClubChatUserMessage>().AppendMessage(data);
                    return;
                }
            }

            // Merging is still allowed when allowAddSeparator is false, so the first page groups
            // messages in the same way.
            if (dateBreakSeparator && allowAddSeparator)
            {
                content.Add(CreateDateSeparator(data.CreatedAt.ToLocalTime()));
            }

            var message = CreateMessage(data);
            content.Add(message.Root);
        }
        
        private UitkTemplateScript CreateMessage(ClubChatMessageViewModel data)
        {
            if (data.IsSystemMessage)
            {
                return new ClubChatSystemMessage(systemMessageAsset.CloneTree(), data);
            }

            var isSelfMessage = data.AuthorId == currentUserId;
            
            // Report is offered only on other users' messages and delete only on the current
            // user's own.
            return new ClubChatUserMessage(
                messageAsset.CloneTree(),
                data,
                isSelfMessage ? null : reportAction,
                isSelfMessage ? deleteAction : null,
                careerManager);
        }
        
        // =================================================================================================================
        //  UTILITY
        // -----------------------------------------------------------------------------------------------------------------
        
        public void ScrollToBottom()
        {
            // float.MaxValue asks for the largest offset, so the view reaches the end whatever the
            // content height.
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, float.MaxValue);
        }
        
        public bool IsScrolledToBottomForAutoScroll()
        {
            // Same test AppendMessage uses before adding a message.
            return scrollView.verticalScroller.highValue - scrollView.verticalScroller.value <
                                               AutoScrollEdgeThreshold;
        }
        
        public void OnScroll()
        {
            var isScrolledToTop = IsScrolledToTop();
            var isScrolledToBottom = IsScrolledToBottom();
            // Each gradient is hidden while the view sits at its edge. The back-to-present button
            // shows whenever the view is not at the bottom.
            topGradient?.SetDisplay(!isScrolledToTop);
            bottomGradient?.SetDisplay(!isScrolledToBottom);
            backToPresentButton?.SetDisplay(!isScrolledToBottom);
        }
        
        private bool IsScrolledToTop()
        {
            return scrollView.scrollOffset.y < ScrollEdgeThreshold;
        }
        
        private bool IsScrolledToBottom()
        {
            // Distance left to scroll is content height minus viewport height minus offset. For
            // example, 1600 - 500 - 1095 = 5, which is under 10, so the view counts as at the
            // bottom.
            return scrollView.contentContainer.layout.height - scrollView.contentRect.height -
                scrollView.scrollOffset.y < ScrollEdgeThreshold;
        }
        
        private bool IsLoaderVisible(VisualElement loader)
        {
            if (loader == null)
                return false;

            // The loader's rectangle is converted from content coordinates into the scroll view's
            // space, where 0 to layout.height is the visible band.
            var handlerPosition = content.ChangeCoordinatesTo(scrollView, loader.layout);
            
            // It counts as visible when it overlaps that band at all, even partly.
            if (handlerPosition.yMax > 0f)
                return handlerPosition.yMin < scrollView.layout.height;
            
            return false;
        }
        
        private static IReadOnlyList<ClubChatMessageViewModel> GetMessageData(VisualElement child)
        {
            // Null for separators, loaders and a null child, which is how callers tell message
            // elements apart from the rest.
            return (child?.userData as IClubChatMessage)?.MessageData;
        }
        
        private static bool IsMessage(VisualElement child)
        {
            return child?.userData is IClubChatMessage;
        }

        private static int CountUserMessages(IReadOnlyList<ClubChatMessageViewModel> messages)
        {
            // System messages are left out, so page sizes and unread counts are measured only in
            // user messages.
            return messages.Count(m => m.IsSystemMessage == false);
        }
        
        private static string GetLastUserMessageId(IReadOnlyList<ClubChatMessageViewModel> messages)
        {
            return messages.LastOrDefault(m => m.IsSystemMessage == false)?.Id;
        }
        
        private static bool IsDayBreak(ClubChatMessageViewModel previousMessage, ClubChatMessageViewModel nextMessage)
        {
            if (previousMessage == null || nextMessage == null)
                return false;
            
            // Compared as local calendar days, so two messages a minute apart across local
            // midnight get a separator.
            return previousMessage.CreatedAt.ToLocalTime().Date != nextMessage.CreatedAt.ToLocalTime().Date;
        }
        
        private static bool CanBeMerged(ClubChatMessageViewModel newData, ClubChatMessageViewModel lastData)
        {
            if (newData == null || lastData == null)
            {
                return false;
            }
            
            if (newData.IsSystemMessage || lastData.IsSystemMessage)
            {
                return false;
            }
            
            if (newData.AuthorId != lastData.AuthorId)
            {
                return false;
            }
            
            // Duration makes the check independent of direction, so it works both when appending
            // and when prepending. Messages at 10:00 and 10:02 merge, while 10:00 and 10:03 do
            // not.
            return (newData.CreatedAt - lastData.CreatedAt).Duration() <= TimeSpan.FromMinutes(2);
        }
        
        // =================================================================================================================
        //  SEPARATORS
        // -----------------------------------------------------------------------------------------------------------------

        private VisualElement CreateDateSeparator(DateTime localTime)
        {
            var container = separatorAsset.CloneTree();
            
            // The "new" and date separators share one template and differ only in the "new" and
            // "time" classes.
            var background = container.AssertQ<VisualElement>("TimeSeparatorBackground");
            background.RemoveFromClassList("new");
            background.AddToClassList("time");
            
            var timeLabel = container.AssertQ<Label>("Time");
            // Today and yesterday are compared on the local date. Older dates show the abbreviated
            // weekday and the short date in the current culture's format.
            if (DateTime.Now.Date == localTime.Date)
            {
                timeLabel.text = I18n.Get("ClubChatMessageTodaySeparator");
            }
            else if (DateTime.Now.AddDays(-1).Date == localTime.Date)
            {
                timeLabel.text = I18n.Get("ClubChatMessageYesterdaySeparator");
            }
            else
            {
                timeLabel.text = $"{localTime:ddd} {localTime:d}";
            }

            return container;
        }
        
        private VisualElement CreateNewSeparator()
        {
            var container = separatorAsset.CloneTree();
            
            var background = container.AssertQ<VisualElement>("TimeSeparatorBackground");
            // Only the class is switched here, and the label is left as the template provides it.
            background.AddToClassList("new");
            background.RemoveFromClassList("time");
            
            return container;
        }
        
        private bool DeletePreviousSeparatorCheck(int index)
        {
            var childList = content.ChildrenList();
            // Case one: the deleted message is the last child and a separator sits just before it,
            // which would leave a separator with nothing after it.
            if (index - 1 >= 0 && index == childList.Count - 1 &&
                !IsMessage(childList[index - 1]) && childList[index - 1].userData == null)
            {
                // old separator at the end
                return true;
            }

            // Case two: a separator before the message and a non-message after it, which would
            // leave a separator directly next to another separator or the loader.
            if (index - 1 >= 0 && index + 1 < childList.Count &&
                !IsMessage(childList[index - 1]) && childList[index - 1].userData == null &&
                !IsMessage(childList[index + 1]))
            {
                // separator in the middle
                return true;
            }

            return false;
        }
    }
}
