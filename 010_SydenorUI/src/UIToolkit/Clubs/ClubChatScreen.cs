/*
 * Shows a club's chat as an overlay screen. It renders the chat controller's messages into a
 * scroll view, groups messages from one author sent within two minutes, adds date and unread
 * separators, loads older pages when a top loader scrolls into view, and lets the user send and
 * report messages. LoadViews wires the elements and ends in Init, which renders the controller's
 * current messages, subscribes to its events and marks the chat open; Close reverses this.
 * MessageReceived routes each controller batch to a full rebuild, a prepend of older messages or
 * an append of new ones. loaderTop and loadingCts together gate paging, and unreadMessagesCount
 * with unreadMessagesLoaded decide where the unread separator goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.Career;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club.Chat;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Social;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Label = UnityEngine.UIElements.Label;
using Vector2 = UnityEngine.Vector2;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChatScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private Button closeButton;
        private VisualElement backdrop;

        private VisualElement clubLink;
        private RemoteImage clubImage;
        private Label clubName;
        private Label userCount;

        private ScrollView scrollView;
        private VisualElement content;
        private VisualTreeAsset messageAsset;
        private VisualTreeAsset separatorAsset;
        private VisualTreeAsset loaderAsset;

        private VisualElement topGradient;
        private VisualElement bottomGradient;

        private VisualElement footer;
        private VisualElement noInputFooter;
        private TextFieldContainer textInputContainer;
        private Button sendMessageButton;

        private Button backToPresentButton;

        /// <summary>
        /// Loader element at the top of content, present only after a page of 20 or more messages;
        /// null otherwise, which turns CheckLoaders into a no-op.
        /// </summary>
        private VisualElement loaderTop;

        private string currentUserId;
        /// <summary>
        /// Acts as an in-flight flag: non-null from the moment CheckLoaders requests older messages
        /// until OnPreviousMessagesReceived clears it, so only one request is outstanding at a
        /// time.
        /// </summary>
        private CancellationTokenSource loadingCts;
        public override string AnalyticName => "club-chat";

        private ClubChatController clubChatController;
        /// <summary>
        /// Unread count captured once in Init, before any rendering, so later read marking does not
        /// move the separator.
        /// </summary>
        private int unreadMessagesCount;

        /// <summary>
        /// Number of messages already placed, counted from the newest end; prepending keeps
        /// incrementing it so the unread separator lands where this count equals
        /// unreadMessagesCount.
        /// </summary>
        private int unreadMessagesLoaded;
        protected override bool ApplySafeRightOffset => true;

        private CareerManager careerManager;
        private SocialManager socialManager;

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        public override void OnEscape()
        {
            Close();
        }

        public override void Close()
        {
            // Marking the chat closed and unsubscribing before base.Close keeps controller events
            // from reaching a closed screen.
            clubChatController.SetChatOpen(false);
            clubChatController.OnChatMessagesReceived -= MessageReceived;
            clubChatController.OnMembersOnlineCountChanged -= SetOnlineCount;
            base.Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            careerManager = IoC.Get<CareerManager>();
            socialManager = IoC.Get<SocialManager>();
            var userProfileManager = IoC.Get<IUserProfileManager>();

            // Compared with each message's AuthorId to find own messages, which get no report
            // callback and always scroll the view down.
            currentUserId = userProfileManager.GetUser().FirebaseUid;

            backdrop = root.AssertQ("Backdrop");
            backdrop.Clicked(Close);

            var header = root.AssertQ("Header");

            closeButton = header.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "closebutton");

            clubLink = header.AssertQ("ClubLink");
            clubLink.Clicked(NavigateToClubPage, "openclubdetail");
            clubImage = header.AssertQ<RemoteImage>("ClubImage");
            clubName = header.AssertQ<Label>("ClubName");
            userCount = header.AssertQ<Label>("UserCount");

            topGradient = root.AssertQ("GradientTop");
            bottomGradient = root.AssertQ("GradientBottom");

            backToPresentButton = root.AssertQ<Button>("BackToPresentButton");

            scrollView = root.AssertQ<ScrollView>("ScrollView");

            content = scrollView.AssertQ("Messages");

            // The templates are read from placeholder children in the layout, and content.Clear
            // then removes those placeholders so that content holds only generated elements.
            messageAsset = content.AssertQ("Message").GetTemplate();
            separatorAsset = content.AssertQ("TimeSeparator").GetTemplate();
            loaderAsset = content.AssertQ("MessageLoader").GetTemplate();

            content.Clear();

            footer = root.AssertQ("Footer");
            noInputFooter = root.AssertQ("NoInputFooter");

            textInputContainer = new TextFieldContainer(footer.AssertQ("TextInputContainer"));
            sendMessageButton = footer.AssertQ<Button>("SendButton");

            // Both scrolling and layout changes refresh the gradients and the back-to-present
            // button, because either can move the view off the edges.
            scrollView.verticalScroller.valueChanged += _ => OnScroll();
            scrollView.RegisterCallback<GeometryChangedEvent>(_ => OnScroll());

            content.Add(loaderAsset.CloneTree());
            // Each scroll re-checks whether the top loader has become visible, which is what
            // triggers loading older pages.
            scrollView.verticalScroller.valueChanged += _ => CheckLoaders();

            sendMessageButton.Clicked(SendMessage);
            // The send button starts soft-disabled, and the value callback below enables it only
            // for text that is not whitespace.
            sendMessageButton.SetSoftEnabled(false);

            textInputContainer.LoseFocusOnSubmit = !Platform.IsDesktop;
            textInputContainer.MultiLine = !Platform.IsTvOs;

            // A multi-line input that grows shrinks the visible area, so OnInputSizeChanged keeps
            // the view pinned to the bottom when it was already there.
            textInputContainer.Root.RegisterCallback<GeometryChangedEvent>(_ => OnInputSizeChanged());
            textInputContainer.OnSubmit += () => SendMessage();
            textInputContainer.RegisterValueChangedCallback(evt =>
            {
                sendMessageButton.SetSoftEnabled(!string.IsNullOrWhiteSpace(evt.newValue));
            });

            backToPresentButton.Clicked(ScrollToBottom);

            clubName.text = string.Empty;
            userCount.text = string.Empty;

            // The header count and both footers stay hidden until SetOnlineCount and Init decide
            // what to show.
            userCount.parent.SetDisplay(false);
            footer.SetDisplay(false);
            noInputFooter.SetDisplay(false);

            Init();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = clubLink;

            // Collects the message rows present at the moment this runs, so navigation covers only
            // the rows rendered so far; each row is paired by index with its own ReportButton.
            var reportButtons = content.Query(null, "message__background").ToList();
            var latestReportButtons = reportButtons.Select(x => x.AssertQ("ReportButton")).ToList();

            clubLink.Navigation(navigation)
                .Right(closeButton)
                .Down(reportButtons, textInputContainer)
                .Up(textInputContainer);

            closeButton.Navigation(navigation)
                .Left(clubLink)
                .Down(reportButtons, textInputContainer);

            textInputContainer.Root.Navigation(navigation)
                .Up(reportButtons, clubLink)
                .Right(sendMessageButton)
                .Down(clubLink);

            sendMessageButton.Navigation(navigation)
                .Left(textInputContainer)
                .Up(reportButtons, clubLink);

            // Row i links up and down to rows i-1 and i+1. ElementAtOrDefault yields null at
            // either end, and clubLink or textInputContainer is passed next to it. Each row and
            // its report button link left and right to each other.
            for (var i = 0; i < reportButtons.Count; i++)
            {
                var reportMessageButton = reportButtons[i];
                var latestReportButton = latestReportButtons[i];

                reportMessageButton.Navigation(navigation)
                    .Up(reportButtons.ElementAtOrDefault(i - 1), clubLink)
                    .Down(reportButtons.ElementAtOrDefault(i + 1), textInputContainer)
                    .Right(latestReportButton);

                latestReportButton.Navigation(navigation)
                    .Up(reportButtons.ElementAtOrDefault(i - 1), clubLink)
                    .Down(reportButtons.ElementAtOrDefault(i + 1), textInputContainer)
                    .Left(reportMessageButton);
            }
        }

        private void Init()
        {
            clubChatController = IoC.Get<SocialManager>().ClubChatController;
            // Read before SetInitialMessages, which uses it to place the unread separator.
            unreadMessagesCount = clubChatController.UnreadMessagesCount;
            unreadMessagesLoaded = 0;

            // Existing messages are rendered before subscribing, and SetChatOpen(true) comes last,
            // so later batches arrive after the initial list is built.
            SetInitialMessages(clubChatController.Messages);
            SetOnlineCount(clubChatController.MembersOnlineCount);

            clubChatController.OnChatMessagesReceived += MessageReceived;
            clubChatController.OnMembersOnlineCountChanged += SetOnlineCount;
            clubChatController.SetChatOpen(true);

            // tvOS shows the footer without text input, and every other platform shows the input
            // footer.
            footer.SetDisplay(!Platform.IsTvOs);
            noInputFooter.SetDisplay(Platform.IsTvOs);
        }

        public void SetClub(ClubData club)
        {
            clubImage.Url = club.LogoUrl;
            clubName.text = club.Name;
        }

        public void SetOnlineCount(int onlineMemberCount)
        {
            userCount.text = I18n.Get("ClubChatMembersOnline", onlineMemberCount);
            // The count's container stays hidden from LoadViews until the first count arrives
            // here.
            userCount.parent.SetDisplay(true);
        }

        private void MessageReceived(IReadOnlyList<ClubChatMessageViewModel> messages, ClubChatController.MessageFetchType type)
        {
            // TopSwipeReceived rebuilds the whole list, OnPreviousMessagesLoaded prepends and
            // IncomingMessage appends; any other fetch type is ignored.
            switch (type)
            {
                case ClubChatController.MessageFetchType.TopSwipeReceived:
                    SetInitialMessages(messages);
                    break;
                case ClubChatController.MessageFetchType.OnPreviousMessagesLoaded:
                    OnPreviousMessagesReceived(messages);
                    break;
                case ClubChatController.MessageFetchType.IncomingMessage:
                    OnNewMessagesReceived(messages);
                    break;
            }
        }

        private void SetInitialMessages(IReadOnlyList<ClubChatMessageViewModel> messages)
        {
            // A rebuild drops any old loader first so a stale one cannot trigger another page
            // load.
            loaderTop?.RemoveFromHierarchy();
            loaderTop = null;

            content.Clear();

            // An empty list leaves content empty, adds no loader and marks nothing as read.
            if (messages.Count == 0)
            {
                return;
            }

            // Runs once after layout settles, jumping to the bottom and then checking the loader,
            // since a short list can leave the top loader visible and start the next page at once.
            scrollView.contentContainer.RegisterCallbackOnce<GeometryChangedEvent>(_ =>
            {
                scrollView.scrollOffset = new(scrollView.scrollOffset.x, float.MaxValue);
                CheckLoaders();
            });

            for (int i = 0; i < messages.Count; i++)
            {
                // we want to insert a break between the unread and read messages
                if (messages.Count - i == unreadMessagesCount)
                {
                    content.Add(CreateNewSeparator());
                }
                else if (i > 0 && IsDayBreak(messages[i - 1], messages[i]))
                {
                    content.Add(CreateDateSeparator(messages[i].CreatedAt.ToLocalTime()));
                }

                // allowAddSeparator is false because this loop already inserts date separators;
                // AppendMessage still merges the message into the previous group.
                AppendMessage(messages[i], false);
            }

            string lastMessageId = messages.LastOrDefault()?.Id;

            if (lastMessageId != null)
            {
                // Marks everything up to the newest message as read without awaiting the call.
                clubChatController.MarkMessagesAsRead(lastMessageId).AsyncCall();
            }

            // A full page of 20, the same size CheckLoaders requests, means older messages may
            // exist, so a loader is placed above them.
            if (messages.Count >= 20)
            {
                content.Insert(0, loaderTop = loaderAsset.CloneTree());
            }
            
            // Later prepends continue counting from here toward unreadMessagesCount.
            unreadMessagesLoaded = messages.Count;

            ReScan();
        }

        private void OnPreviousMessagesReceived(IReadOnlyList<ClubChatMessageViewModel> messages)
        {
            loaderTop?.RemoveFromHierarchy();
            loaderTop = null;
            // Clearing the flag lets CheckLoaders request another page.
            loadingCts = null;

            bool loadMoreMessages = messages.Count >= 20;

            // Keeps the visible messages in place: if the height was 1000 and the offset 50, then
            // 400 px of prepended content moves the offset to 450 once layout updates.
            float oldHeight = content.layout.height;
            float oldPosition = scrollView.scrollOffset.y;

            scrollView.contentContainer.RegisterCallbackOnce<GeometryChangedEvent>(_ =>
            {
                float newHeight = content.layout.height;
                scrollView.scrollOffset = new(
                    scrollView.scrollOffset.x, oldPosition + (newHeight - oldHeight));

                CheckLoaders();
            });

            // The loop walks from newest to oldest and inserts at index 0, so the final order is
            // oldest first. lastCheckedMessageData changes only when a new group starts, so it
            // holds the newest message of the group at the top.
            ClubChatMessage previousMessageAdded = null;

            ClubChatMessageViewModel lastCheckedMessageData = null;

            for (int i = messages.Count - 1; i >= 0; i--)
            {
                var currentMessageData = messages[i];

                // Post-increment compares before counting. With 20 shown and 25 unread, the sixth
                // older message sees 25 and gets the separator inserted first, which leaves the
                // separator just below it and above the 25 unread messages.
                bool isUnreadSeparator = unreadMessagesLoaded++ == unreadMessagesCount;
                // On the first iteration lastCheckedMessageData is null, so this is false.
                bool isDayBreak = IsDayBreak(lastCheckedMessageData, currentMessageData);

                // Prepend message to current existing system message list
                // but only if there's no newly unread message in between.
                if (!isUnreadSeparator && !isDayBreak
                                       && CanBeMerged(currentMessageData, lastCheckedMessageData))
                {
                    // previousMessageAdded is set here, because CanBeMerged returns false while
                    // lastCheckedMessageData is null, which sends the first iteration to the else
                    // branch.
                    previousMessageAdded.PrependMessage(currentMessageData);
                }
                // else add new one
                else
                {
                    if (isUnreadSeparator)
                    {
                        content.Insert(0, CreateNewSeparator());
                    }
                    else if (isDayBreak)
                    {
                        // The separator carries the date of the newer group and is inserted before
                        // the older message, so it ends up between the two days, labelling the
                        // messages below it.
                        content.Insert(0, CreateDateSeparator(lastCheckedMessageData.CreatedAt.ToLocalTime()));
                    }

                    lastCheckedMessageData = currentMessageData;

                    previousMessageAdded = new ClubChatMessage(
                        messageAsset.CloneTree(),
                        currentMessageData,
                        currentMessageData.AuthorId == currentUserId ? null : ShowReportDropdown,
                        careerManager);

                    content.Insert(0, previousMessageAdded.Root);
                }
            }

            if (loadMoreMessages)
            {
                content.Insert(0, loaderTop = loaderAsset.CloneTree());
            }

            ReScan();
        }

        private void OnNewMessagesReceived(IReadOnlyList<ClubChatMessageViewModel> messages)
        {
            // Separators are allowed here, so an incoming message that starts a new local day gets
            // a date separator.
            foreach (var message in messages)
            {
                AppendMessage(message);
            }

            string lastMessageId = messages.LastOrDefault()?.Id;

            if (lastMessageId != null)
            {
                clubChatController.MarkMessagesAsRead(lastMessageId).AsyncCall();
            }

            ReScan();
        }

        private VisualElement CreateDateSeparator(DateTime localTime)
        {
            var container = separatorAsset.CloneTree();

            // Date and unread separators share one template and are told apart by the "time" and
            // "new" classes.
            var timeBox = container.AssertQ("TimeSeparatorBackground");
            timeBox.RemoveFromClassList("new");
            timeBox.AddToClassList("time");

            var timeLabel = container.AssertQ<Label>("Time");

            //today
            if (DateTime.Now.Date == localTime.Date)
            {
                timeLabel.text = I18n.Get("ClubChatMessageTodaySeparator");
                return container;
            }

            // yesterday 
            if (DateTime.Now.AddDays(-1).Date == localTime.Date)
            {
                timeLabel.text = I18n.Get("ClubChatMessageYesterdaySeparator");
                return container;
            }

            // Older dates show the abbreviated day name and the culture's short date.
            timeLabel.text = $"{localTime:ddd} {localTime:d}";

            return container;
        }

        private VisualElement CreateNewSeparator()
        {
            var container = separatorAsset.CloneTree();

            var newSeparatorBox = container.AssertQ("TimeSeparatorBackground");
            newSeparatorBox.AddToClassList("new");
            newSeparatorBox.RemoveFromClassList("time");

            return container;
        }

        private void CheckLoaders()
        {
            if (loaderTop != null)
            {
                // Converts the loader's rect into scroll view coordinates. yMax > 0 and yMin below
                // the viewport height mean part of the loader is visible.
                var layout = content.ChangeCoordinatesTo(scrollView, loaderTop.layout);
                if (layout.yMax > 0 && layout.yMin < scrollView.layout.height && loadingCts == null)
                {
                    loadingCts = new CancellationTokenSource();
                    // Requests 20 older messages; they come back through OnChatMessagesReceived as
                    // OnPreviousMessagesLoaded.
                    clubChatController.LoadOlderMessages(
                        loadingCts.Token, 20).AsyncCall();
                }
            }
        }

        private async Task SendChatMessage(string message)
        {
            // The send runs on a background thread, and control returns to the main thread before
            // the toast, because UI work needs the main thread.
            await Awaitable.BackgroundThreadAsync();
            bool sent = await clubChatController.SendMessage(message);
            await Awaitable.MainThreadAsync();

            // A false result only shows an error toast; the typed text has already been cleared by
            // SendMessage.
            if (!sent)
            {
                new Toast("Failed to send message", ToastStyle.Error).Show(null, true);
            }
        }

        private void AppendMessage(ClubChatMessageViewModel data, bool allowAddSeparator = true)
        {
            // is user at bottom when the new message is added?
            var scroller = scrollView.verticalScroller;
            // Measured before the message is added: within 30 px of the end counts as at the
            // bottom.
            bool shouldScrollToBottom = scroller.highValue - scroller.value < 30;
            bool selfMessage = data.AuthorId == currentUserId;

            if (shouldScrollToBottom || selfMessage)
            {
                // Scrolling waits for the next geometry change so the new element is included in
                // the scroll range.
                scrollView.contentContainer.RegisterCallbackOnce<GeometryChangedEvent>(_ => ScrollToBottom());
            }

            // The last child's userData is tried as a ClubChatMessage; when it is not one, as with
            // a separator or loader, last is null and a new group starts.
            var last = content.ChildrenList().LastOrDefault()?.userData as ClubChatMessage;

            // With no previous group IsDayBreak returns false, and CanBeMerged with null also
            // returns false, so the message starts a new group with no separator.
            bool lastMessageFromSameDay = !IsDayBreak(last?.MessageData.LastOrDefault(), data);
            // Merging compares with the group's first message, so a group spans at most two
            // minutes from that message.
            if (lastMessageFromSameDay && CanBeMerged(data, last?.MessageData.FirstOrDefault()))
            {
                // Append message to current last system message
                last.AppendMessage(data);
            }
            else
            {
                // Initial rendering passes false because SetInitialMessages places its own date
                // separators.
                if (!lastMessageFromSameDay && allowAddSeparator)
                {
                    content.Add(CreateDateSeparator(data.CreatedAt.ToLocalTime()));
                }

                var newMessage = new ClubChatMessage(
                    messageAsset.CloneTree(),
                    data,
                    data.AuthorId == currentUserId ? null : ShowReportDropdown,
                    careerManager);

                content.Add(newMessage.Root);
            }
        }

        private void SendMessage()
        {
            // Trims the text, then clears the input before the check, so whitespace-only input is
            // discarded and sending nothing.
            string message = textInputContainer.Text.Trim();

            textInputContainer.Text = string.Empty;

            if (string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            // Both the button and input submit reach this point, and the send runs without being
            // awaited.
            SendChatMessage(message).AsyncCall();
        }

        private void OnInputSizeChanged()
        {
            // Uses the same 30 px bottom threshold as AppendMessage.
            if (scrollView.verticalScroller.highValue - scrollView.verticalScroller.value < 30)
            {
                ScrollToBottom();
            }
        }

        private void ShowReportDropdown(VisualElement anchor, List<ClubChatMessageViewModel> data)
        {
            const int width = 434;

            DropdownList list = new(anchor, width, "report-dropdown");
            list.AddIconLabelOption(I18n.Get("SocialReportMessageTitle"), "Images/Design3/icon-feedback", false);
            // Shifts the list by half its width (217 px) horizontally and up by the anchor's
            // height.
            list.PlacementOffset = new Vector2(width / 2, -anchor.resolvedStyle.height);

            list.OnSelect = _ =>
            {
                SocialReportingUtils.ShowReportDialog(
                    I18n.Get("SocialReportMessageTitle"),
                    I18n.Get("SocialReportMessageDescription"),
                    I18n.Get("SocialReportSendButton"),
                    async reportText =>
                    {
                        // data holds every message in the reported group, and each one gets its
                        // own report.
                        await ReportMessage(data, reportText);
                    });
            };

            ShowDropdown(list, null);
        }

        private void ScrollToBottom()
        {
            // An oversized offset jumps to the end of the content.
            scrollView.scrollOffset = new(scrollView.scrollOffset.x, float.MaxValue);
        }

        private void OnScroll()
        {
            // Both edges use a 10 px tolerance. Example: content 1200, viewport 400 and offset 795
            // leave 5 px, which counts as at the bottom.
            bool atTop = scrollView.scrollOffset.y < 10;
            bool atBottom = scrollView.contentContainer.layout.height - scrollView.contentRect.height -
                            scrollView.scrollOffset.y < 10;
            topGradient.SetDisplay(!atTop);
            bottomGradient.SetDisplay(!atBottom);
            backToPresentButton.SetDisplay(!atBottom);
        }

        private bool CanBeMerged(ClubChatMessageViewModel newData, ClubChatMessageViewModel lastData)
        {
            if (lastData == null || newData == null)
            {
                return false;
            }

            if (newData.AuthorId != lastData.AuthorId)
            {
                return false;
            }

            // if the difference between messages is less than 2 mins -> same system message
            return (newData.CreatedAt - lastData.CreatedAt).Duration() <= TimeSpan.FromMinutes(2);
        }

        private bool IsDayBreak(ClubChatMessageViewModel previousMessage, ClubChatMessageViewModel nextMessage)
        {
            // A missing message never counts as a day break, and both render paths rely on this
            // for their first message.
            if (previousMessage == null || nextMessage == null)
            {
                return false;
            }
            // Days are compared in local time, matching the separator labels.
            return previousMessage.CreatedAt.ToLocalTime().Date != nextMessage.CreatedAt.ToLocalTime().Date;
        }

        private void NavigateToClubPage()
        {
            if (string.IsNullOrEmpty(clubChatController.ClubId))
            {
                return;
            }

            // The chat closes before navigation, and an empty ClubId above does nothing.
            Close();

            Screens.NavigateTo(
                new ClubDetailScreenAddress(clubChatController.ClubId));
        }

        private async Task ReportMessage(List<ClubChatMessageViewModel> data, string message)
        {
            try
            {
                // Sends all reports at once and waits for every result.
                var reports = await Task.WhenAll(data.Select(msg => socialManager.CreateReportAsync(
                    ReportSubjectType.Message,
                    msg.Id,
                    message)));

                // The report counts as a success if at least one result is non-null.
                if (reports.Count(r => r != null) == 0)
                {
                    SocialReportingUtils.ShowReportErrorToastMessage();
                }
                else
                {
                    SocialReportingUtils.ShowSuccessfulReportDialog();
                }
            }
            catch (Exception e)
            {
                // Any exception from the reports is logged with the first message's author, and
                // the error toast is shown.
                Log.Error(e,
                    "Failed to report content from user {UserName}/{FirebaseId}",
                    data.First().UserName,
                    data.First().AuthorId);
                
                SocialReportingUtils.ShowReportErrorToastMessage();
            }
        }
    }
}
