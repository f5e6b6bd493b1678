/*
 * Shows a group's post feed: a compose area, a paged list of post items, reload and load-more
 * controls, and a panel that says why the feed is not available. SetData picks which sections are
 * visible from membership and permissions, then awaits the first load. LoadContent fetches on a
 * background thread, switches back to the main thread and passes results to OnLoaded, which builds
 * a GroupFeedItem per post. Every load, post and search first cancels and replaces the shared cts
 * field, and a load whose token was cancelled drops its result. groupFeedData keeps the last page
 * and its cursor, and null there marks the next load as a first load with the pinned post.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Object = UnityEngine.Object;

namespace Sydenor.UI.UIToolkit.Social
{
    public class GroupFeedWidget : UitkTemplateScript
    {
        private readonly VisualElement feedNotAvailableContainer;
        private readonly Label feedNotAvailableTitle;
        private readonly Label feedNotAvailableDescription;
        private readonly VisualElement feedListContainer;
        private readonly VisualElement writePostContainer;
        private readonly VisualElement createPostContainer;
        private readonly VisualElement reloadPostsContainer;
        private readonly VisualElement loadingPostsContainer;
        private readonly VisualTreeAsset feedListAsset;
        private readonly RemoteImage avatarImage;
        private readonly LevelBadge levelBadge;
        private readonly Label createPostTitle;
        private readonly Button createPostButton;
        private readonly TextFieldContainer postInputContainer;
        private readonly Button reloadPostsButton;
        private readonly Button sendPostButton;
        private readonly VisualElement loadMorePostsContainer;
        private readonly Button loadMorePostsButton;
        private readonly LoadingSpinner loadMoreSpinner;

        private readonly SocialManager socialManager;
        /// <summary>
        /// Kept in the same order as the children of feedListContainer, so an index in one is the
        /// same item in the other; when a pinned post exists it sits at index 0.
        /// </summary>
        private readonly List<GroupFeedItem> feedItems = new();

        /// <summary>
        /// Shared by all requests: each new operation cancels, disposes and replaces it, so a
        /// slower earlier request sees its token cancelled.
        /// </summary>
        private CancellationTokenSource cts;
        private string groupId;
        /// <summary>
        /// Last page returned by the service; its Cursors.Next is the "after" cursor for the next
        /// page. Null means the next LoadContent fetches the pinned post and first page and
        /// replaces the list. If a load returns null data it stays null, and the next load starts
        /// over.
        /// </summary>
        private GroupFeedData groupFeedData;
        private bool isGroupOwner;

        public event Action OnInitialized;
        public bool IsInitialized { get; private set; } = false;

        /// <summary>
        /// Page size for load-more and the first load in SetData; FindItem uses the larger search
        /// size so it needs fewer round trips.
        /// </summary>
        private const int LoadMoreLimit = 10;
        private const int LoadMoreLimitWhenSearching = 20;
        private bool canPostInGroup;
        /// <summary>
        /// Bounds the whole FindItem search, including the comment search inside the found post.
        /// </summary>
        private const float FindItemTimeoutSeconds = 30;

        public GroupFeedWidget(VisualElement root) : base(root)
        {
            socialManager = IoC.Get<SocialManager>();

            feedNotAvailableContainer = root.AssertQ<VisualElement>("FeedNotAvailableContainer");
            feedNotAvailableTitle = feedNotAvailableContainer.AssertQ<Label>("Title");
            feedNotAvailableDescription = feedNotAvailableContainer.AssertQ<Label>("Description");
            feedNotAvailableContainer.SetDisplay(false);

            writePostContainer = root.AssertQ<VisualElement>("WritePostContainer");
            avatarImage = writePostContainer.AssertQ<RemoteImage>("AvatarImage");
            levelBadge = writePostContainer.AssertQ<LevelBadge>("LevelBadge");
            postInputContainer = new TextFieldContainer(writePostContainer.AssertQ("PostInputFieldContainer"));
            postInputContainer.PlaceholderText = I18n.Get("SocialCreatePostPlaceholderMessage");
            // Both submit and the send button read the field's current text; CreatePost ignores
            // blank text, so submitting an empty field does nothing.
            postInputContainer.OnSubmit += () => CreatePost(postInputContainer.Text).AsyncCall();

            sendPostButton = writePostContainer.AssertQ<Button>("CreatePostButton");
            sendPostButton.Clicked(() => CreatePost(postInputContainer.Text).AsyncCall());
            // Starts disabled and is enabled by the value-changed callback below only while the
            // text has a non-whitespace character.
            sendPostButton.SetEnabled(false);

            postInputContainer.RegisterValueChangedCallback((e) =>
            {
                sendPostButton.SetEnabled(!string.IsNullOrWhiteSpace(e.newValue));
            });
            if (Platform.IsTvOs)
            {
                postInputContainer.MultiLine = false;
            }

            feedListContainer = root.AssertQ<VisualElement>("FeedListContainer");
            // The template's list container must hold one sample item at construction; its
            // template is cached to clone each post, and the sample is then removed.
            feedListAsset = feedListContainer[0].GetTemplate(); // Cache the asset
            feedListContainer.Clear();

            createPostContainer = root.AssertQ<VisualElement>("CreatePostContainer");
            createPostTitle = createPostContainer.AssertQ<Label>("CreatePostTitle");
            createPostButton = createPostContainer.AssertQ<Button>("CreatePostButton");
            createPostButton.Clicked(() =>
            {
                // Both actions might be called independently, so we need to use the main scroll view directly
                var scrollView = ParentScreen.RootVisualElement.AssertQ<ScrollView>("ContentScrollView");
                // Only the vertical offset is reset to the top, so the compose field is in view
                // before it is focused; needs ParentScreen to be set by click time.
                scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, 0);
                postInputContainer.FocusInputField();
            }, "create-post-button");

            reloadPostsContainer = root.AssertQ<VisualElement>("ReloadPostsContainer");
            reloadPostsContainer.AssertQ<Label>("NewPostNumberLabel").SetDisplay(false);
            reloadPostsButton = reloadPostsContainer.AssertQ<Button>("ReloadPostsButton");
            // Refresh drops every loaded item and reloads from the first page with the pinned
            // post.
            reloadPostsButton.Clicked(Refresh, "reload-posts-button");

            loadingPostsContainer = root.AssertQ<VisualElement>("LoadingPostsContainer");
            loadingPostsContainer.SetDisplay(false);

            loadMorePostsContainer = root.AssertQ<VisualElement>("LoadMorePostsContainer");
            loadMorePostsContainer.SetDisplay(false);
            loadMorePostsButton = loadMorePostsContainer.AssertQ<Button>("LoadMorePostsButton");
            // Cancels whatever is loading, swaps the button for the spinner and appends the next
            // page; OnLoaded or the catch blocks in LoadContent hide the spinner again.
            loadMorePostsButton.Clicked(() =>
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = new CancellationTokenSource();
                ShowLoadMoreSpinner(true);
                LoadContent(cts.Token, LoadMoreLimit).AsyncCall();
            }, "load-more-posts-button");
            loadMoreSpinner = loadMorePostsContainer.AssertQ<LoadingSpinner>("LoadMoreSpinner");
            loadMoreSpinner.SetDisplay(false);
        }

        /// <summary>
        /// Example: a Club the user has not joined shows only the not-available panel with club
        /// texts and loads nothing. A joined Community where the user can't post and isn't owner
        /// shows the panel plus the list, with the compose areas hidden.
        /// </summary>
        public async Task SetData(bool isJoined, string groupId, bool isOwner, GroupType groupType, bool canPost, bool fullClubOrMaxRequests)
        {
            this.groupId = groupId;
            isGroupOwner = isOwner;
            this.canPostInGroup = canPost;
            // Curated feed: a community the user joined but may neither post in nor own.
            // Members can read it but get the explanation panel in place of the compose area.
            var isCuratedFeed =
                groupType == GroupType.Community
                && isJoined
                && !canPostInGroup
                && !isOwner;
            if (!isJoined || isCuratedFeed)
            {
                SetFeedNotAvailableTexts(groupType, isCuratedFeed, fullClubOrMaxRequests);
            }

            feedNotAvailableContainer.SetDisplay(!isJoined || isCuratedFeed);
            feedListContainer.SetDisplay(isJoined);
            reloadPostsContainer.SetDisplay(isJoined);
            writePostContainer.SetDisplay(isJoined && !isCuratedFeed);
            createPostContainer.SetDisplay(isJoined && !isCuratedFeed);
            loadMorePostsContainer.SetDisplay(isJoined);

            if (isJoined)
            {
                // Only the avatar image path is taken from the author data.
                var (avatarId, path, _) = await socialManager.GetAuthorDataAsync();
                avatarImage.Url = path;
                var avatarCareerLevel = socialManager.GetAvatarCareerLevel();
                // A missing career level hides the badge instead of setting it.
                if (avatarCareerLevel == null)
                {
                    levelBadge.SetDisplay(false);
                }
                else
                {
                    levelBadge.SetLevel(avatarCareerLevel);
                }

                cts?.Cancel();
                cts?.Dispose();
                cts = new CancellationTokenSource();
                // A first load again (pinned post and first page), as Refresh does.
                groupFeedData = null;
                // LoadContent catches its own failures and cancellation, so IsInitialized and
                // OnInitialized still follow a failed feed load; an exception from fetching author
                // data would stop SetData before that.
                await LoadContent(cts.Token, LoadMoreLimit);
            }

            IsInitialized = true;
            OnInitialized?.Invoke();
        }

        /// <summary>
        /// Returns the element to scroll to: a comment inside the post when one is found, else the
        /// post, else null after an error toast.
        /// </summary>
        public async Task<IScrollTargetElement> FindItem(string postId, string commentId = null)
        {
            if (string.IsNullOrEmpty(postId))
            {
                return null;
            }

            using var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(FindItemTimeoutSeconds));
            var feedItem = feedItems.FirstOrDefault(f => f.PostId == postId);
            // Pages forward only while the post isn't loaded, a next cursor exists and the timeout
            // hasn't passed. Example: a post on the third page when one page is loaded takes two
            // passes of 20 posts each. The timeout is checked only between pages.
            while (feedItem == null && groupFeedData?.Cursors?.Next != null && !timeoutCts.IsCancellationRequested)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = new CancellationTokenSource();
                var ct = cts.Token;
                await LoadContent(ct, LoadMoreLimitWhenSearching);
                // A cancelled token means another operation replaced cts, and an empty page means
                // the feed is exhausted; either ends the search.
                if (ct.IsCancellationRequested || groupFeedData?.Data == null || groupFeedData.Data.Count == 0)
                {
                    break;
                }

                feedItem = feedItems.FirstOrDefault(f => f.PostId == postId);
            }

            if (feedItem == null)
            {
                new Toast(I18n.Get("SocialFeedPostError"), Sydenor.UI.Common.Styles.ToastStyle.Error).Show(null, true);
                return null;
            }
            // Links the remaining timeout with the current cts, so either the deadline or a newer
            // operation stops the comment search.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, cts.Token);
            var comment = await feedItem.FindComment(commentId, linkedCts.Token);
            // Falls back to the post element when no comment element is returned.
            return comment != null ? comment : feedItem;
        }

        /// <summary>
        /// Clears the items and groupFeedData before loading so LoadContent takes the first-load
        /// path and shows the loading indicator. Also given to each GroupFeedItem as its reload
        /// callback.
        /// </summary>
        private void Refresh()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            feedListContainer.Clear();
            feedItems.Clear();
            groupFeedData = null;
            LoadContent(cts.Token, LoadMoreLimit).AsyncCall();
        }

        /// <summary>
        /// The loading indicator is shown only for a first load; later pages use the load-more
        /// spinner instead.
        /// </summary>
        private async Task LoadContent(CancellationToken ct, int loadMoreLimit)
        {
            try
            {
                loadingPostsContainer.SetDisplay(groupFeedData == null);
                await Awaitable.BackgroundThreadAsync();
                // Set inside the local function below only on a first load; for later pages it
                // stays null, so no pinned item is added again.
                GroupFeedItemData pinnedItemData = null;

                var data = groupFeedData != null
                    ? await socialManager.GetGroupFeedAsync(groupId, after: groupFeedData.Cursors?.Next,
                        limit: loadMoreLimit, ct: ct)
                    : await GetPinnedPostAndFirstItemsAsync(ct);
                // UI elements are only touched after returning to the main thread, and the
                // cancellation check comes after the switch so a stale result is dropped before
                // OnLoaded.
                await Awaitable.MainThreadAsync();

                if (ct.IsCancellationRequested)
                {
                    return;
                }

                OnLoaded(pinnedItemData, data);
                return;

                async Task<GroupFeedData> GetPinnedPostAndFirstItemsAsync(CancellationToken ct)
                {
                    // The pinned post and first page are fetched one after the other with the same
                    // token; a cancel between them aborts both.
                    pinnedItemData = await socialManager.GetGroupFeedPinnedPostAsync(groupId, ct);
                    return await socialManager.GetGroupFeedAsync(groupId, ct: ct);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation only hides the indicators and leaves the items already shown.
                loadingPostsContainer.SetDisplay(false);
                ShowLoadMoreSpinner(false);
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to load club feed data for club {ClubId}", groupId);
                // The exception may come while on the background thread, so the switch back comes
                // before the toast and display changes.
                await Awaitable.MainThreadAsync();
                ShowError("SocialClubLoadFeedError");
                loadingPostsContainer.SetDisplay(false);
                ShowLoadMoreSpinner(false);
            }
        }

        /// <summary>
        /// A first load (groupFeedData still null) replaces the list; later pages append to it.
        /// </summary>
        private void OnLoaded(GroupFeedItemData pinnedItemData, GroupFeedData data)
        {
            var hasFeedItems = data != null && data.Data != null && data.Data.Count > 0;

            feedListContainer.SetDisplay(hasFeedItems || pinnedItemData != null);
            loadingPostsContainer.SetDisplay(false);
            ShowLoadMoreSpinner(false);
            if (groupFeedData == null)
            {
                feedItems.Clear();
                feedListContainer.Clear();
            }

            // Stored before the items are built, so the end-of-list checks below use this page's
            // cursor.
            groupFeedData = data;

            if (pinnedItemData != null)
            {
                // Added before the page's posts so the pinned post takes index 0, which
                // PostCreated relies on.
                var groupFeedItem = new GroupFeedItem(feedListAsset.CloneTree(), pinnedItemData, Refresh, isGroupOwner);
                feedItems.Add(groupFeedItem);
                feedListContainer.Add(groupFeedItem.Root);
            }

            if (hasFeedItems && data != null)
            {
                foreach (var feedItemData in data.Data)
                {
                    var groupFeedItem = new GroupFeedItem(feedListAsset.CloneTree(), feedItemData, Refresh, isGroupOwner);
                    feedItems.Add(groupFeedItem);
                    feedListContainer.Add(groupFeedItem.Root);
                }
            }

            // Picks the prompt text from whether this page held any posts.
            createPostTitle.text = hasFeedItems
                ? I18n.Get("SocialCreatePostTextMessage")
                : I18n.Get("SocialCreatePostNoPostTextMessage");

            var canCreatePost = canPostInGroup || isGroupOwner;
            // The compose prompt appears at the end only once no further page exists, while
            // load-more shows only when one does, so the two never show together.
            createPostContainer.SetDisplay(canCreatePost && groupFeedData?.Cursors.Next == null);

            loadMorePostsContainer.SetDisplay(groupFeedData?.Cursors.Next != null);
            // The parent screen is rescanned after each change to the element tree.
            ParentScreen.ReScan();
        }

        /// <summary>
        /// Posting replaces the shared cts and so cancels any load in progress. On failure an error
        /// toast is shown and the typed text stays, because only PostCreated clears the field.
        /// </summary>
        private async Task CreatePost(string text)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    return;
                }

                // Analytics is sent only for non-blank text, after the early return.
                sendPostButton.FireAnalytics("send-post-button");
                await Awaitable.BackgroundThreadAsync();
                cts?.Cancel();
                cts?.Dispose();
                cts = new CancellationTokenSource();
                var postedFeedItem =
                    await socialManager.PostGroupFeedPostAsync(groupId, text, cts.Token);
                await Awaitable.MainThreadAsync();

                if (cts.Token.IsCancellationRequested)
                {
                    return;
                }

                PostCreated(postedFeedItem);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to create club feed post for club {ClubId}", groupId);
                await Awaitable.MainThreadAsync();
                ShowError("SocialCreatePostError");
            }
        }

        /// <summary>
        /// A null result from the service leaves the input text and list unchanged.
        /// </summary>
        private void PostCreated(GroupFeedItemData feedItemData)
        {
            if (feedItemData == null)
            {
                return;
            }

            postInputContainer.Text = string.Empty;
            feedListContainer.SetDisplay(true);

            var feedItem = new GroupFeedItem(feedListAsset.CloneTree(), feedItemData, Refresh, isGroupOwner);

            // New posts go to the top but stay below a pinned post: [pinned, A, B] becomes
            // [pinned, new, A, B], and [A, B] becomes [new, A, B]. The same index is used for both
            // lists to keep them aligned.
            var index = 0;
            if (feedItems.Count > 0 && feedItems[0].IsPinned)
            {
                index = 1;
            }

            feedItems.Insert(index, feedItem);
            feedListContainer.Insert(index, feedItem.Root);
            ParentScreen.ReScan();
        }

        /// <summary>
        /// Builds the controller focus links from the items present at call time; items added later
        /// are not linked until it runs again. A null navigation leaves everything unlinked.
        /// </summary>
        public void SetUpNavigation(INavigationSetup navigation, UitkNavigation.NavTarget navTarget,
            UitkNavigation.NavTarget widgetsTarget)
        {
            if (navigation == null)
            {
                return;
            }

            postInputContainer.Root.Navigation(navigation)
                .Down(reloadPostsButton)
                .Up(navTarget)
                .Right(sendPostButton, widgetsTarget);

            sendPostButton.Navigation(navigation)
                .Left(postInputContainer)
                .Up(navTarget)
                .Down(reloadPostsButton)
                .Right(widgetsTarget);

            // Down goes to the first post's top target, or to the create-post button when no posts
            // are loaded.
            reloadPostsButton.Navigation(navigation)
                .Up(postInputContainer)
                .Down(feedItems.FirstOrDefault()?.TopNavTarget ?? createPostButton,
                    loadMorePostsButton)
                .Right(widgetsTarget)
                .Left();

            // Create-post and load-more both go up to the last post's bottom target, or to the
            // reload button when the list is empty.
            var lastFeedTarget = feedItems.LastOrDefault()?.BottomNavTarget ?? reloadPostsButton;
            createPostButton.Navigation(navigation)
                .Up(lastFeedTarget)
                .Right(widgetsTarget);

            loadMorePostsButton.Navigation(navigation)
                .Up(lastFeedTarget)
                .Right(widgetsTarget);

            // Chains the posts in list order: each post's up target is the previous post's bottom,
            // with reload above the first. Its down target is the next post's top, and below the
            // last one sits the create-post or load-more button.
            for (var i = 0; i < feedItems.Count; i++)
            {
                var feedItem = feedItems[i];
                var feedItemUpTarget = feedItems.ElementAtOrDefault(i - 1)?.BottomNavTarget ?? reloadPostsButton;
                var feedItemDownTarget = feedItems.ElementAtOrDefault(i + 1)?.TopNavTarget ??
                                         createPostButton.Or(loadMorePostsButton);
                feedItem.AutoNestedNavigation(navigation, feedItemUpTarget, feedItemDownTarget, default, widgetsTarget);
            }
        }

        /// <summary>
        /// Takes a localization key, not display text.
        /// </summary>
        private void ShowError(string localizedErrorKey)
        {
            new Toast(I18n.Get(localizedErrorKey), Sydenor.UI.Common.Styles.ToastStyle.Error).Show(null, true);
        }

        /// <summary>
        /// The button and spinner share one spot, so exactly one of them is displayed.
        /// </summary>
        private void ShowLoadMoreSpinner(bool showSpinner)
        {
            loadMorePostsButton.SetDisplay(!showSpinner);
            loadMoreSpinner.SetDisplay(showSpinner);
        }

        private void SetFeedNotAvailableTexts(GroupType groupType, bool curatedFeed, bool fullClubOrMaxRequests)
        {
            // Group types other than Club and Community fall through with empty title and description.
            var title = "";
            var description = "";
            switch (groupType)
            {
                case GroupType.Club:
                    // A full club, or one with too many pending requests, gets the members-only
                    // texts in place of the invitation to join.
                    if (fullClubOrMaxRequests)
                    {
                        title = I18n.Get("SocialFeedOnlyForMembersTitle");
                        description = I18n.Get("SocialFeedOnlyForMembersDescription");
                    }
                    else
                    {
                        title = I18n.Get("SocialFeedJoinGroupTitleMessage");
                        description = I18n.Get("SocialFeedJoinClubTextMessage");
                    }

                    break;
                case GroupType.Community:
                    // A curated community the user has joined gets its own explanation; an
                    // unjoined community gets the join texts.
                    if (curatedFeed)
                    {
                        title = I18n.Get("SocialCuratedGroupTitleMessage");
                        description = I18n.Get("SocialCuratedGroupTextMessage");
                    }
                    else
                    {
                        title = I18n.Get("SocialFeedJoinGroupTitleMessage");
                        description = I18n.Get("SocialFeedJoinCommunityTextMessage");
                    }

                    break;
            }

            feedNotAvailableTitle.text = title;
            feedNotAvailableDescription.text = description;
        }
    }
}
