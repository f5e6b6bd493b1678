/*
 * Renders one group post in a feed: a header with author, time, level badge, pin badge and an
 * action menu, then the message and a comment section. Comments start as up to three cached recent
 * comments on the post, and switch to server pages when loaded through the social manager. Four
 * fields are shared across the flow: the post data, the last loaded comment page (null while
 * recent comments are shown), the expanded flag and the loaded-comment count. Each server call
 * moves to a background thread, cancels the previous request of its kind, and returns to the main
 * thread before it touches any element. Pin and delete go through the feed reload callback, while
 * comment changes go through RefreshComments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Career;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Image = UnityEngine.UIElements.Image;
using ButtonExtensions = Sydenor.UI.UIToolkit.Common.Elements.ButtonExtensions;

namespace Sydenor.UI.UIToolkit.Social
{
    /// <summary>
    /// Controller over a cloned template root; the focus and highlight elements and the navigation
    /// targets let a scroller bring this post into view.
    /// </summary>
    public class GroupFeedItem : UitkTemplateScript, IScrollTargetElement
    {
        private readonly VisualElement background;
        private readonly RemoteImage avatarImage;
        private readonly LevelBadge levelBadge;
        private readonly Label feedAuthorLabel;
        private readonly Label feedTimeStampLabel;
        private readonly Label feedMessageLabel;
        private readonly Button multiActionButton;

        private readonly Label commentFeedLabel;
        private readonly TextFieldContainer commentInputFieldContainer;
        private readonly Button commentFeedButton;
        
        private readonly Button loadMoreButton;
        private readonly LoadingSpinner loadingSpinner;
        private readonly VisualElement feedCommentsContainer;
        private readonly VisualTreeAsset feedCommentAsset;
        private readonly Button commentSendButton;
        private readonly VisualElement pinnedBadgeContainer;
        private readonly Image commentFeedIcon;
        /// <summary>
        /// Post data, replaced by the server response after a pin toggle and patched in place when
        /// a first comment page arrives.
        /// </summary>
        private GroupFeedItemData groupFeedItemData;
        /// <summary>
        /// Last comment page from the server; null means the recent comments are shown and the next
        /// load starts without a cursor.
        /// </summary>
        private GroupFeedCommentsData groupFeedCommentsData;

        /// <summary>
        /// Number of comments shown while collapsed; also the length of the cached RecentComments
        /// list after a first page is loaded.
        /// </summary>
        private const int InitialCommentsToShow = 3;
        private const int LoadMoreCommentsLimit = 10;
        /// <summary>
        /// Larger page size used only by FindComment while it searches for a target comment, so
        /// fewer requests are needed.
        /// </summary>
        private const int LoadMoreCommentsLimitForSearching = 20;

        private const int DropdownWidth = 497;
        /// <summary>
        /// The half values are the full sizes divided by two (497 / 2 = 248.5 and 104 / 2 = 52);
        /// they are used to centre the menu on the action button.
        /// </summary>
        private const float DropdownHalfWidth = 248.5f;
        private const int DropdownHeight = 104;
        private const float DropdownHalfHeight = 52f;
        private const int DropdownHeightOffset = 10;

        public VisualElement FocusingElement => feedMessageLabel;
        public VisualElement HighlightingElement => background;
        
        public bool IsPinned => groupFeedItemData.IsPinned;
        public string PostId => groupFeedItemData.Id;

        /// <summary>
        /// Running total of comments appended by paged loads; reset to zero on collapse, and reused
        /// by RefreshComments as the page size.
        /// </summary>
        private int commentsLoaded; 
        /// <summary>
        /// One source per kind of request; starting a new request of that kind cancels and disposes
        /// the previous one.
        /// </summary>
        private CancellationTokenSource loadCommentCts;
        private CancellationTokenSource createCommentCts;
        private CancellationTokenSource deletePostCts;
        private CancellationTokenSource togglePinCommentCts;

        private readonly SocialManager socialManager;
        private readonly CareerManager careerManager;
        private readonly Action reloadFeedsAction;
        /// <summary>
        /// True while the comment section is expanded. FocusCommentInputField toggles it and
        /// MoreCommentsLoaded sets it.
        /// </summary>
        private bool showAllCommentsState;
        private readonly bool isGroupOwner;

        public UitkNavigation.NavTarget BottomNavTarget => loadMoreButton.Or(commentFeedButton);
        public UitkNavigation.NavTarget TopNavTarget => multiActionButton.Or(commentFeedButton);

        /// <summary>
        /// Binds each named element with AssertQ, wires the handlers, and hides the pin badge,
        /// input field, load-more button and spinner until data decides what to show.
        /// </summary>
        public GroupFeedItem(VisualElement root, GroupFeedItemData feedItemData, Action reloadAction, bool isOwner) :
            base(root)
        {
            socialManager = IoC.Get<SocialManager>();
            careerManager = IoC.Get<CareerManager>();

            groupFeedItemData = feedItemData;
            reloadFeedsAction = reloadAction;
            isGroupOwner = isOwner;

            background = root.AssertQ("FeedItemBackground");
            var feedHeaderContainer = root.Q("FeedItemHeader");
            avatarImage = feedHeaderContainer.AssertQ<RemoteImage>("AvatarImage");
            levelBadge = feedHeaderContainer.AssertQ<LevelBadge>("LevelBadge");
            feedAuthorLabel = feedHeaderContainer.AssertQ<Label>("FeedAuthor");
            feedTimeStampLabel = feedHeaderContainer.AssertQ<Label>("FeedTimeStamp");
            multiActionButton = feedHeaderContainer.AssertQ<Button>("MultiActionButton");
            pinnedBadgeContainer = feedHeaderContainer.AssertQ("PinnedBadgeContainer");
            pinnedBadgeContainer.SetDisplay(false);
            
            var feedListContainer = root.Q("FeedItemListContainer");
            feedMessageLabel = feedListContainer.AssertQ<Label>("FeedMessage");
            commentFeedButton = feedListContainer.AssertQ<Button>("CommentFeedButton");
            commentFeedButton.Clicked(FocusCommentInputField, "comment-button");
            commentFeedLabel = feedListContainer.AssertQ<Label>("FeedNumberOfComments");
            commentFeedIcon = feedListContainer.AssertQ<Image>("CommentFeedIcon");

            commentInputFieldContainer = new TextFieldContainer(root.AssertQ("CommentInputFieldContainer"));
            commentSendButton = commentInputFieldContainer.Root.AssertQ<Button>("SendButton");
            // The send button and the submit key both pass the current text; CreateComment ignores
            // blank text, so whitespace sends nothing.
            commentSendButton.Clicked(() => CreateComment(commentInputFieldContainer.Text).AsyncCall());
            commentSendButton.SetEnabled(false);

            commentInputFieldContainer.OnSubmit += () => CreateComment(commentInputFieldContainer.Text).AsyncCall();
            commentInputFieldContainer.SetDisplay(false);

            // Keeps the send button enabled only while the text holds at least one non-whitespace
            // character.
            commentInputFieldContainer.RegisterValueChangedCallback(text =>
                commentSendButton.SetEnabled(!string.IsNullOrWhiteSpace(text.newValue)));

            if (Platform.IsTvOs)
            {
                commentInputFieldContainer.MultiLine = false;
            }
            
            feedCommentsContainer = root.AssertQ("FeedCommentsContainer");
            // The container's first child in the layout is the comment template; it is read before
            // clearing so every later comment can be cloned from it.
            feedCommentAsset = feedCommentsContainer[0].GetTemplate();
            feedCommentsContainer.Clear();

            loadMoreButton = root.AssertQ<Button>("LoadMoreCommentsButton");
            // A manual load-more click asks for the next ten comments.
            loadMoreButton.Clicked(() => LoadMoreComments(LoadMoreCommentsLimit).AsyncCall(),
                "load-more-comments-button");

            loadMoreButton.SetDisplay(false);
            loadingSpinner = root.AssertQ<LoadingSpinner>("LoadingSpinner");
            loadingSpinner.SetDisplay(false);

            // Started without awaiting because a constructor cannot await.
            SetData().AsyncCall();
        }

        /// <summary>
        /// Sets the timestamp, message, pin badge and action menu before the await, so they appear
        /// immediately while author data arrives later. The author may be null, in which case a
        /// null uid is passed to the lookup.
        /// </summary>
        private async Task SetData()
        {
            feedTimeStampLabel.text = groupFeedItemData.CreatedAt.ToSydenorFormattedDatetime(false);
            feedMessageLabel.text = groupFeedItemData.Content;
            
            pinnedBadgeContainer.SetDisplay(groupFeedItemData.IsPinned);
            CreateDropDownActionMenu();
            
            var (displayName, avatarUrl, careerLevel) = await socialManager.GetAuthorDataAsync(groupFeedItemData.Author?.FirebaseUid);
            feedAuthorLabel.text = displayName;
            avatarImage.Url = avatarUrl;
            
            var levelModelData = careerLevel.GetLevelModel(careerManager);
            // No level model resolved for the author's level, so the badge is hidden instead of
            // left empty.
            if (levelModelData == null)
            {
                levelBadge.SetDisplay(false);
            }
            else
            {
                levelBadge.SetLevel(levelModelData);
            }
            
            // Comments are rendered only after the author lookup completes.
            LoadRecentComments(InitialCommentsToShow);
        }

        /// <summary>
        /// Builds four parallel lists (label, icon, colour, handler) that are always appended
        /// together, so dropdown index i runs handler i. A group owner viewing their own post gets
        /// pin at 0 and delete at 1. A non-owner viewing another user's post gets only report.
        /// </summary>
        private void CreateDropDownActionMenu()
        {
            var isCurrentUser = socialManager.IsCurrentUser(groupFeedItemData.Author?.FirebaseUid);
            
            multiActionButton.SetDisplay(true);
            var options = new List<string>();
            var iconPaths = new List<string>();
            var textColors = new List<Color?>();
            var multiActionsHandlers = new List<Action>();
                
            if (isGroupOwner)
            {
                // The label reflects the pin state at the time the menu is built.
                options.Add(groupFeedItemData.IsPinned
                    ? "SocialUnPinFromTopPostButton".Get()
                    : "SocialPinToTopPostButton".Get());
                iconPaths.Add("Images/Design3/icon-pin");
                // Null keeps the default text colour; only delete uses the negative colour.
                textColors.Add(null);
                multiActionsHandlers.Add(() =>
                {
                    multiActionButton.FireAnalytics("post-action-button/pin-toggle");
                    TogglePinPostAsync().AsyncCall();
                });
            }

            if (!isCurrentUser) // Any other user can report the post
            {
                options.Add("SocialReportPostTitle".Get());
                iconPaths.Add("Images/Design3/icon-feedback");
                textColors.Add(null);
                multiActionsHandlers.Add(() =>
                {
                    multiActionButton.FireAnalytics("post-action-button/report");
                    SocialReportingUtils.ShowReportDialog("SocialReportPostTitle".Get(), "SocialReportPostDescription".Get(), "SocialReportSendButton".Get(), 
                        async reportText => await ReportPost(reportText));
                    
                });
            }

            if (isGroupOwner || isCurrentUser) // Owner of the group and owner of the post can delete the post
            {
                options.Add("SocialDeletePostButton".Get());
                iconPaths.Add("Images/Design3/icon-trash");
                textColors.Add(Colors.Design3.Text.Negative);
                multiActionsHandlers.Add(() =>
                {
                    multiActionButton.FireAnalytics("post-action-button/delete");
                    DeletePostConfirmation();
                });
            }

            var multiActionDropdown = new DropdownList(multiActionButton, DropdownWidth, "feed-actions")
            {
                OptionHeight = DropdownHeight
            };

            multiActionDropdown.SetTextIconOptions(options, iconPaths, -1, textColors);
            multiActionButton.Clicked(() =>
            {
                // Computed on each click from the laid-out button size. For a 48 by 48 button: x =
                // -(248.5 - 24) = -224.5 and y = 52 - 24 + 10 = 38.
                multiActionDropdown.PlacementOffset = new Vector2(-(DropdownHalfWidth
                                                                    - multiActionButton.resolvedStyle.width / 2.0f), 
                                                                    DropdownHalfHeight - multiActionButton.resolvedStyle.height / 2.0f + DropdownHeightOffset);
                ParentScreen.ShowDropdown(multiActionDropdown, null);
            }, "post-action-button");
            // The selected index goes straight into the handler list built above.
            multiActionDropdown.OnSelect = (i) => multiActionsHandlers[i]();
        }

        /// <summary>
        /// Uses the recent comments cached on the post. If none are cached but the count is above
        /// zero, it fetches the first server page of ten instead, which switches to the expanded
        /// mode. A null entry is skipped but still uses a slot: with [a, null, b, c] and a limit of
        /// 3, only a and b are shown.
        /// </summary>
        private void LoadRecentComments(int commentsCount)
        {
            var recentComments = groupFeedItemData.RecentComments;
            if (recentComments == null || recentComments.Count == 0)
            {
                if (groupFeedItemData.CommentsCount > 0)
                {
                    LoadMoreComments(LoadMoreCommentsLimit).AsyncCall();
                }
                else
                {
                    UpdateCommentsCount();
                }

                return;
            }

            for (var i = 0; i < commentsCount && i < recentComments.Count; i++)
            {
                if(recentComments[i] == null)
                    continue;
                
                var clone = feedCommentAsset.CloneTree();
                var item = new GroupFeedCommentItem(clone, recentComments[i], socialManager, careerManager
                    , RefreshComments, groupFeedItemData.GroupId, isGroupOwner);
                // The controller is stored in userData so FindCommentWithId can recover it from
                // the visual element.
                clone.userData = item;
                feedCommentsContainer.Add(item.Root);
            }

            UpdateCommentsCount();
        }

        /// <summary>
        /// Shows the count label and shows load-more only while fewer comments are displayed than
        /// the total. For example, 3 shown of 12 makes the button visible with the see-all text and
        /// 12. When expanded, the button reads load-more instead.
        /// </summary>
        private void UpdateCommentsCount()
        {
            var commentsCount = groupFeedItemData.CommentsCount;
            commentFeedLabel.text = commentsCount > 0 ? "SocialFeedCommentAmountLabel".Get(commentsCount) : "SocialFeedCommentNoCommentsLabel".Get();

            var displayPreviousState = loadMoreButton.GetDisplay();
            loadMoreButton.SetDisplay(feedCommentsContainer.childCount < commentsCount);
            if (showAllCommentsState)
            {
                loadMoreButton.text = "SocialLoadMoreCommentsButton".Get().ToUpper();
            }
            else
            {
                loadMoreButton.text = "SocialSeeAllCommentsButton".Get(commentsCount).ToUpper();
            }

            // A visibility flip changes the item height, so the parent screen rescans, but only
            // once the item has been laid out.
            if (Root.IsLayouted() && displayPreviousState != loadMoreButton.GetDisplay()) // Update height of the item if the status of load more button changed
            {
                ParentScreen.ReScan();
            }
        }

        /// <summary>
        /// Called after a comment is created and passed to each comment item as a callback. When
        /// expanded, the cursor is dropped and the list is refetched from the start with
        /// commentsLoaded as the page size, or ten if none were loaded. For example, after two
        /// pages of ten it requests 20 from the start. When collapsed, the list is rebuilt from the
        /// cached recent comments.
        /// </summary>
        private void RefreshComments()
        {
            if (showAllCommentsState) // If all comments are visible, refresh all of them
            {
                groupFeedCommentsData = null;
                var loadLimit = commentsLoaded == 0 ? LoadMoreCommentsLimit : commentsLoaded;
                LoadMoreComments(loadLimit).AsyncCall();
            }
            else // Otherwise refresh with initial values
            {
                feedCommentsContainer.Clear();
                LoadRecentComments(InitialCommentsToShow);
                UpdateCommentsCount();
            }
        }

        /// <summary>
        /// Turns the spinner on and fetches either the next page from the stored cursor or the
        /// first page. The page is appended unless a newer load cancelled this one. On cancellation
        /// the spinner is hidden; on other errors the error is logged, a toast is shown and the
        /// spinner is hidden.
        /// </summary>
        private async Task LoadMoreComments(int limit)
        {
            try
            {
                loadingSpinner.SetDisplay(true);

                await Awaitable.BackgroundThreadAsync();
                
                loadCommentCts?.Cancel();
                loadCommentCts?.Dispose();
                loadCommentCts = new CancellationTokenSource();
                // Captured locally because a later call replaces loadCommentCts; this token tells
                // whether this particular request was superseded.
                var loadToken = loadCommentCts.Token;
                
                GroupFeedCommentsData data;
                if (groupFeedCommentsData != null)
                {
                    // Use the next cursor to load more comments
                    data = await socialManager.GetGroupFeedPostCommentsAsync(groupFeedItemData.GroupId, groupFeedItemData.Id, groupFeedCommentsData.Cursors.Next,
                        null, limit, loadCommentCts.Token);
                }
                else
                {
                    // Load the initial batch of comments
                    data = await socialManager.GetGroupFeedPostCommentsAsync(groupFeedItemData.GroupId,
                        groupFeedItemData.Id, null, null, limit, loadCommentCts.Token);
                }
                
                // Back on the main thread before any visual element is touched.
                await Awaitable.MainThreadAsync();
                
                if (loadToken.IsCancellationRequested)
                {
                    return;
                }
                
                MoreCommentsLoaded(data);
            }
            catch (OperationCanceledException)
            {
                await Awaitable.MainThreadAsync();
                loadingSpinner.SetDisplay(false);
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to load club feed data for club {ClubId}", groupFeedItemData.GroupId);
                await Awaitable.MainThreadAsync();
                ShowErrorToastMessage("SocialFeedLoadCommentsError");
                loadingSpinner.SetDisplay(false);
            }
        }

        /// <summary>
        /// A null page or page data only hides the spinner. On the first page it clears the recent
        /// comments and refreshes the cached count and recent list. Each page then becomes the
        /// cursor source, marks the section expanded, adds to commentsLoaded, appends items, shows
        /// the input field and triggers a rescan so the item height is remeasured.
        /// </summary>
        private void MoreCommentsLoaded(GroupFeedCommentsData data)
        {
            loadingSpinner.SetDisplay(false);
            if (data == null || data.Data == null)
            {
                return;
            }

            if (groupFeedCommentsData == null)
            {
                feedCommentsContainer.Clear(); // Remove recent comments before adding all comments
                UpdateCachedItemData(data);
            }
            
            // Stored so the next call continues from this page's next cursor.
            groupFeedCommentsData = data;
            showAllCommentsState = true;
            commentsLoaded += groupFeedCommentsData.Data.Count;

            var commentItemDatas = data.Data;
            for (var i = 0; i < commentItemDatas.Count; i++)
            {
                var clone = feedCommentAsset.CloneTree();
                var item = new GroupFeedCommentItem(clone, commentItemDatas[i], socialManager, careerManager
                    , RefreshComments, groupFeedItemData.GroupId, isGroupOwner);
                clone.userData = item;
                feedCommentsContainer.Add(item.Root);
            }

            // UpdateCommentsCount below sets the final visibility of the load-more button.
            loadMoreButton.SetDisplay(!showAllCommentsState);
            if (!commentInputFieldContainer.GetDisplay())
            {
                commentInputFieldContainer.SetDisplay(true);
            }

            UpdateCommentsCount();
            ParentScreen.ReScan();
        }

        /// <summary>
        /// The server total becomes the post's comment count, and the first three of the page
        /// become the cached recent comments used when collapsing.
        /// </summary>
        private void UpdateCachedItemData(GroupFeedCommentsData feedCommentsData)
        {
            groupFeedItemData.CommentsCount = feedCommentsData.Total;
            groupFeedItemData.RecentComments = feedCommentsData.Data.Take(InitialCommentsToShow).ToList();
        }

        /// <summary>
        /// Returns the displayed comment controller with this id, loading pages of 20 until it is
        /// found, the token is cancelled, or no pages remain. An empty id returns null without a
        /// toast. Every other miss, cancellation included, shows an error toast and returns null.
        /// </summary>
        public async Task<GroupFeedCommentItem> FindComment(string commentId, CancellationToken ct = default)
        {
            if (string.IsNullOrEmpty(commentId))
            {
                return null;
            }

            var result = FindCommentWithId(commentId);
            if (result != null)
            {
                return result;
            }

            // If no results were found on the given page, keep searching until all comments are found
            while (!ct.IsCancellationRequested)
            {
                // Once a page is loaded, the next cursor decides. Before that, the total is
                // compared with the displayed count: 3 shown of 25 means more remain.
                var hasMoreComments = groupFeedCommentsData != null
                    ? groupFeedCommentsData.Cursors?.Next != null
                    : groupFeedItemData.CommentsCount > feedCommentsContainer.childCount;
                if (!hasMoreComments)
                    break;

                // Kept so a load that stored no new page (error, cancellation or null data) can be
                // detected and the search stopped.
                var previousPage = groupFeedCommentsData;
                await LoadMoreComments(LoadMoreCommentsLimitForSearching);
                result = FindCommentWithId(commentId);
                if (result != null)
                {
                    return result;
                }

                // The loop stops when the last page has been reached, even if the comment was not
                // found, or when a load brought no new page. This prevents endless reloading.
                if (groupFeedCommentsData?.Cursors?.Next == null || ReferenceEquals(previousPage, groupFeedCommentsData))
                    break;
            }

            new Toast("SocialFeedCommentError".Get(), ToastStyle.Error).Show();
            return null;
        }

        /// <summary>
        /// The comment button toggles the section. Opening it shows the input field, focuses it on
        /// the next frame and highlights the icon; it does not fetch comments. Closing it hides the
        /// input field, and when more than three comments are shown it restores the recent list and
        /// resets paging. The next full load then starts from the first page.
        /// </summary>
        private void FocusCommentInputField()
        {
            if (!showAllCommentsState)
            {
                commentInputFieldContainer.SetDisplay(true);
                commentInputFieldContainer.Root.schedule
                    .Execute(() => commentInputFieldContainer.FocusInputField(false))
                    .ExecuteLater(0); // Do on the next frame otherwise keyboard wont popup

                commentFeedIcon.EnableInClassList("background-subtle", true);
            }
            else
            {
                commentInputFieldContainer.SetDisplay(false);
                // Three or fewer displayed children are already the recent comments, so they are
                // kept.
                if (feedCommentsContainer.childCount > InitialCommentsToShow) // Recent comments instead of all comments
                {
                    feedCommentsContainer.Clear();
                    LoadRecentComments(InitialCommentsToShow);
                    commentsLoaded = 0;
                    groupFeedCommentsData = null;
                }
                commentFeedIcon.EnableInClassList("background-subtle", false);
            }

            showAllCommentsState = !showAllCommentsState;
            ParentScreen.ReScan();
        }

        /// <summary>
        /// Blank text returns before analytics fire. The post runs on a background thread, and a
        /// newer create cancels this one. A null response leaves the input text as it is.
        /// </summary>
        private async Task CreateComment(string comment)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(comment))
                {
                    return;
                }
                
                commentSendButton.FireAnalytics("create-comment-button");

                await Awaitable.BackgroundThreadAsync();

                createCommentCts?.Cancel();
                createCommentCts?.Dispose();
                createCommentCts = new CancellationTokenSource();
                var commentData = await socialManager.PostGroupFeedPostCommentAsync(groupFeedItemData.GroupId, groupFeedItemData.Id, comment, createCommentCts.Token);

                await Awaitable.MainThreadAsync();
                
                if (createCommentCts.Token.IsCancellationRequested)
                {
                    return;
                }
                
                CommentCreated(commentData);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to create comment feed for club {ClubId}", groupFeedItemData.GroupId);
                await Awaitable.MainThreadAsync();
                ShowErrorToastMessage("SocialFeedCreateCommentError");
            }
        }

        /// <summary>
        /// Clears the input field and refreshes so the new comment appears in whichever mode is
        /// active.
        /// </summary>
        private void CommentCreated(GroupFeedCommentItemData commentData)
        {
            if (commentData != null)
            {
                commentInputFieldContainer.Text = string.Empty;
                RefreshComments();
            }
        }

        /// <summary>
        /// Chooses unpin or pin from the current state; the server's returned post then replaces
        /// the local data.
        /// </summary>
        private async Task TogglePinPostAsync()
        {
            try
            {
                await Awaitable.BackgroundThreadAsync();

                togglePinCommentCts?.Cancel();
                togglePinCommentCts?.Dispose();
                togglePinCommentCts = new CancellationTokenSource();
                GroupFeedItemData data;
                if (groupFeedItemData.IsPinned)
                {
                    data = await socialManager.UnPinToTopPostAsync(groupFeedItemData.GroupId, groupFeedItemData.Id,
                        togglePinCommentCts.Token);
                }
                else
                {
                    data = await socialManager.PinToTopPostAsync(groupFeedItemData.GroupId, groupFeedItemData.Id,
                        togglePinCommentCts.Token);
                }

                await Awaitable.MainThreadAsync();
                
                if (togglePinCommentCts.Token.IsCancellationRequested)
                {
                    return;
                }
                
                PostPinToggled(data);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to pin club feed data for club {ClubId}", groupFeedItemData.GroupId);
                await Awaitable.MainThreadAsync();
                ShowErrorToastMessage("SocialFeedPinPostError");
            }
        }

        /// <summary>
        /// Swaps in the server's post object, updates the badge, and asks the owning feed to
        /// reload.
        /// </summary>
        private void PostPinToggled(GroupFeedItemData data)
        {
            groupFeedItemData = data;
            pinnedBadgeContainer.SetDisplay(groupFeedItemData.IsPinned);
            reloadFeedsAction?.Invoke();
        }

        /// <summary>
        /// The cancel button has no action; the danger button starts DeletePost.
        /// </summary>
        private void DeletePostConfirmation()
        {
            var dialog = new SimpleUitkDialog(
                "SocialDeletePostConfirmationDialogTitle".Get(),
                "SocialDeletePostConfirmationDialogText".Get(), new SimpleUitkDialog.ButtonDefinition[]
                {
                    new(SimpleUitkDialog.ButtonStyle.Default, "SocialDeletePostCancelDialogButton".Get(), null),
                    new(SimpleUitkDialog.ButtonStyle.Danger, "SocialDeletePostConfirmationDialogButton".Get(),
                        () => DeletePost().AsyncCall())
                });

            Screens.ShowUitkDialog(dialog);
        }

        /// <summary>
        /// On success the owning feed reloads; failures are only logged, with no toast.
        /// </summary>
        private async Task DeletePost()
        {
            try
            {
                await Awaitable.BackgroundThreadAsync();
                
                deletePostCts?.Cancel();
                deletePostCts?.Dispose();
                deletePostCts = new CancellationTokenSource();
                await socialManager.DeletePostAsync(groupFeedItemData.GroupId, groupFeedItemData.Id, deletePostCts.Token);

                await Awaitable.MainThreadAsync();

                if (deletePostCts.Token.IsCancellationRequested)
                {
                    return;
                }
                
                reloadFeedsAction?.Invoke();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to load club feed data for club {ClubId}", groupFeedItemData.GroupId);
            }
        }

        /// <summary>
        /// Resolves the localization key and shows it as an error toast.
        /// </summary>
        private void ShowErrorToastMessage(string localizedKey)
        {
            new Toast(localizedKey.Get(), ToastStyle.Error).Show();
        }
        
        /// <summary>
        /// Runs on the caller's context without a thread switch. A null result or an exception
        /// shows the report error toast; otherwise the success dialog is shown.
        /// </summary>
        private async Task ReportPost(string reportText)
        {
            try
            {
                var result =
                    await socialManager.CreateReportAsync(ReportSubjectType.Message, groupFeedItemData.Id, reportText);

                if (result == null)
                {
                    SocialReportingUtils.ShowReportErrorToastMessage();
                    return;
                }
                
                SocialReportingUtils.ShowSuccessfulReportDialog();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to report content for post {PostId}", groupFeedItemData.Id);
                SocialReportingUtils.ShowReportErrorToastMessage();
            }
        }

        /// <summary>
        /// Reads the controller stored in each child's userData; children without one yield null
        /// and never match. Returns the first item whose Id equals commentId, or null.
        /// </summary>
        private GroupFeedCommentItem FindCommentWithId(string commentId)
        {
            return feedCommentsContainer.Children()
                .Select(c =>
                {
                    return c.userData as GroupFeedCommentItem;
                }).FirstOrDefault(item => item?.Id == commentId);
        }
    }
}
