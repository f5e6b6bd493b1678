/*
 * Builds one comment row of a group feed: it fills a UI Toolkit template with the comment's age,
 * text and author details, and attaches a per-row action menu. On mobile, a long press on the row
 * opens the menu. On other platforms, a hidden action button appears on hover or focus and opens
 * the menu on click. The menu offers Report for other users' comments and Delete for one's own or
 * when the viewer owns the group. Delete confirms first, calls the social backend, and then runs
 * the caller's reload action on the main thread. A cancellation source shared by the delete calls
 * and detach stops reloads that are no longer relevant.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Elements;

namespace Sydenor.UI.UIToolkit.Social {
  public class GroupFeedCommentItem : UitkTemplateScript, IScrollTargetElement {
    private const int DropdownWidth = 497;
    /// <summary>
    /// Half of DropdownWidth (497 / 2 = 248.5), used to centre the menu over its anchor.
    /// </summary>
    private const float DropdownHalfWidth = 248.5f;
    private const int DropdownHeight = 84;

    private readonly VisualElement background;
    /// <summary>
    /// Belongs to the latest delete request; a new delete replaces it, and detach cancels it.
    /// </summary>
    private CancellationTokenSource deleteCommentCts;

    /// <summary>
    /// The same background element serves as the scroll target for both focusing and highlighting.
    /// </summary>
    public VisualElement FocusingElement => background;

    public VisualElement HighlightingElement => background;

    public string Id { get; }

    public GroupFeedCommentItem(VisualElement root, GroupFeedCommentItemData groupFeedCommentData,
        SocialManager socialManager, CareerManager careerManager, Action reloadAction, string groupId,
        bool isGroupOwner) : base(root) {
      Id = groupFeedCommentData.Id;

      background = root.AssertQ("FeedCommentItemBackground");

      // Header content
      VisualElement feedItemContainer = root.AssertQ("FeedItemCommentContainer");
      RemoteImage authorAvatar = feedItemContainer.AssertQ<RemoteImage>("AvatarImage");
      LevelBadge authorLevelBadge = feedItemContainer.AssertQ<LevelBadge>("LevelBadge");
      VisualElement commentHeaderTextContainer =
          feedItemContainer.AssertQ("CommentHeaderTextContainer");
      Label authorLabel = commentHeaderTextContainer.AssertQ<Label>("CommentAuthor");
      Label timeStamp = commentHeaderTextContainer.AssertQ<Label>("CommentTimeStamp");
      Label messageLabel = feedItemContainer.AssertQ<Label>("CommentMessage");

      VisualElement commentSelectContainer = root.AssertQ("CommentSelectContainer");
      
      // This flag alone decides the menu contents: not the current user adds Report, the current
      // user adds Delete, so the menu always has at least one option.
      bool isCurrentUser = socialManager.IsCurrentUser(groupFeedCommentData.Author?.FirebaseUid);
      
      var multiActionButton = root.AssertQ<Button>("CommentActionButton");
      // Hidden from the start; on mobile it stays hidden because the long press on the row
      // replaces it.
      multiActionButton.SetDisplay(false);

      if (Platform.IsMobile) {
        var dropdown = BuildDropDownActionMenu(isGroupOwner, isCurrentUser, commentSelectContainer,
            groupFeedCommentData, socialManager, reloadAction, groupId);

        // The menu is anchored to the whole row here, not to the button.
        commentSelectContainer.AddManipulator(new LongPressManipulator(
            ShowDropDownActionMenu(dropdown, commentSelectContainer),
            500,
            10.0f));
      } else {
        var dropdown = BuildDropDownActionMenu(isGroupOwner, isCurrentUser, multiActionButton,
            groupFeedCommentData, socialManager, reloadAction, groupId);

        multiActionButton.Clicked(ShowDropDownActionMenu(dropdown, multiActionButton), "comment-actions-button");

        // Tracks whether the action button holds focus, so a pointer leaving the row does not hide
        // a button that focus is still on.
        bool multiActionFocused = false;
        commentSelectContainer.AddManipulator(new HoverManipulator {
          OnEnter = () => { multiActionButton.SetDisplay(true); },
          OnLeave = () => {
            if (multiActionFocused == false) {
              multiActionButton.SetDisplay(false);
            }
          },
        });

        // Registered in the trickle-down phase so that focus entering any child of the row also
        // reveals the button.
        commentSelectContainer.RegisterCallback<FocusInEvent>(
            _ => { multiActionButton.SetDisplay(true); },
            TrickleDown.TrickleDown);
        commentSelectContainer.RegisterCallback<FocusOutEvent>(evt => {
          // Moving focus from the row onto its own action button keeps the button visible; focus
          // going anywhere else hides it.
          if (evt.relatedTarget as VisualElement != multiActionButton) {
            multiActionButton.SetDisplay(false);
          }
        }, TrickleDown.TrickleDown);

        multiActionButton.RegisterCallback<FocusInEvent>(
            _ => { multiActionFocused = true; },
            TrickleDown.NoTrickleDown);
        multiActionButton.RegisterCallback<FocusOutEvent>(evt => {
          multiActionFocused = false;
          // The mirror of the row's handler: focus moving from the button back to the row keeps
          // the button shown.
          if (evt.relatedTarget as VisualElement != commentSelectContainer) {
            multiActionButton.SetDisplay(false);
          }
        }, TrickleDown.NoTrickleDown);
        // Pressing Right on the button returns focus to the row, and StopPropagation keeps
        // ancestors from handling the same move.
        multiActionButton.RegisterCallback<NavigationMoveEvent>(evt => {
          if (evt.direction != NavigationMoveEvent.Direction.Right) {
            return;
          }
          evt.StopPropagation();
          UitkNavigation.ActiveNavigation?.Focus(commentSelectContainer);
        }, TrickleDown.NoTrickleDown);
      }

      // The age is computed once, when the row is built; for example, a comment created 90 minutes
      // ago passes a 1:30 span to PastAbbreviate. This class never refreshes the label.
      timeStamp.text = (DateTime.UtcNow - groupFeedCommentData.CreatedAt).PastAbbreviate();
      messageLabel.text = groupFeedCommentData.Content;

      // Runs without being awaited, so the name, avatar and badge fill in after the row is already
      // shown.
      LoadAuthorData(socialManager, careerManager, groupFeedCommentData.Author?.FirebaseUid, authorLabel, authorAvatar,
          authorLevelBadge)
          .AsyncCall();
    }

    /// <summary>
    /// The four lists stay index-aligned, and OnSelect calls the handler at the chosen index. For
    /// another user's comment in a group the viewer owns, the lists hold [Report, Delete], and
    /// index 1 deletes.
    /// </summary>
    private DropdownList BuildDropDownActionMenu(bool isOwner, bool isCurrentUser, VisualElement anchorButton,
        GroupFeedCommentItemData commentData,
        SocialManager socialManager, Action reloadAction, string groupId) {
      List<string> actionOptions = new();
      List<string> actionIcons = new();
      List<Color?> actionIconColors = new();
      List<Action> multiActionsHandlers = new();

      if (isCurrentUser == false) {
        actionOptions.Add(I18n.Get("SocialReportCommentTitle"));
        actionIcons.Add("Images/Design3/icon-feedback");
        actionIconColors.Add(null);
        multiActionsHandlers.Add(() => {
          // Analytics events are fired on the anchor element, so they come from the row on mobile
          // and from the button elsewhere.
          anchorButton.FireAnalytics("comment-actions-button/report");
          SocialReportingUtils.ShowReportDialog(
              I18n.Get("SocialReportCommentTitle"),
              I18n.Get("SocialReportCommentDescription"),
              I18n.Get("SocialReportSendButton"),
              async reportText => {
                await ReportComment(reportText, socialManager, commentData);
              });
        });
      }

      if (isCurrentUser || isOwner) {
        actionOptions.Add(I18n.Get("SocialDeleteCommentButton"));
        actionIcons.Add("Images/Design3/icon-trash");
        actionIconColors.Add(Colors.Design3.Text.Negative);
        multiActionsHandlers.Add(() => {
          anchorButton.FireAnalytics("comment-actions-button/delete");
          DeleteCommentConfirmation(commentData, socialManager, reloadAction, groupId);
        });
      }

      DropdownList dropdown =
          new(
              anchorButton,
              DropdownWidth,
              "comment-actions"
          ) {
            OptionHeight = DropdownHeight,
          };
      dropdown.SetTextIconOptions(actionOptions, actionIcons, -1, actionIconColors);
      dropdown.OnSelect = (i) => { multiActionsHandlers[i](); };

      return dropdown;
    }

    /// <summary>
    /// The offset is computed when the menu opens because resolvedStyle holds real sizes only after
    /// layout. For a 40×40 anchor, the offset is x = -(248.5 - 20) = -228.5 and y = -20.
    /// </summary>
    private Action ShowDropDownActionMenu(DropdownList dropdown, VisualElement anchorButton) {
      return () => {
        dropdown.PlacementOffset = new Vector2(
            -(DropdownHalfWidth - anchorButton.resolvedStyle.width / 2.0f),
            -(anchorButton.resolvedStyle.height / 2.0f));
        ParentScreen.ShowDropdown(dropdown, null);
      };
    }

    private async Task LoadAuthorData(
        SocialManager socialManager,
        CareerManager careerManager,
        string authorId,
        Label authorLabel,
        RemoteImage avatarImage,
        LevelBadge levelBadge
    ) {
      (string name,
        string photoUrl,
        CareerSubLevelData subLevel) = await socialManager.GetAuthorDataAsync(authorId);

      authorLabel.text = name;
      avatarImage.Url = photoUrl;
      // When no level model comes back, the badge is hidden instead of being set.
      CareerLevelViewModel mainLevelModel = subLevel.GetLevelModel(careerManager);
      if (mainLevelModel == null) {
        levelBadge.SetDisplay(false);
      } else {
        levelBadge.SetLevel(mainLevelModel);
      }
    }

    private void DeleteCommentConfirmation(GroupFeedCommentItemData groupFeedCommentData,
        SocialManager socialManager,
        Action reloadAction,
        string groupId) {
      // Only the Danger button carries an action; the Default button just closes the dialog.
      Screens.ShowUitkDialog(new SimpleUitkDialog(
          I18n.Get("SocialDeleteCommentConfirmationDialogTitle"),
          I18n.Get("SocialDeleteCommentConfirmationDialogText"),
          new[] {
            new SimpleUitkDialog.ButtonDefinition(
                SimpleUitkDialog.ButtonStyle.Default,
                I18n.Get("SocialDeletePostCancelDialogButton")),
            new SimpleUitkDialog.ButtonDefinition(
                SimpleUitkDialog.ButtonStyle.Danger,
                I18n.Get("SocialDeletePostConfirmationDialogButton"),
                () => {
                  DeleteComment(groupFeedCommentData, socialManager, reloadAction, groupId).AsyncCall();
                }),
          }));
    }

    private async Task DeleteComment(GroupFeedCommentItemData groupFeedCommentData,
        SocialManager socialManager,
        Action reloadAction,
        string groupId) {
      try {
        // The token-source swap and the network call run off the main thread.
        await Awaitable.BackgroundThreadAsync();
        // Any delete still in flight from this row is cancelled and disposed before a new one
        // starts.
        deleteCommentCts?.Cancel();
        deleteCommentCts?.Dispose();
        // The local copy keeps this call's token, so the check after the await still refers to
        // this request even if a newer delete or a detach has replaced the field.
        CancellationTokenSource localDeleteCommentCts = deleteCommentCts = new CancellationTokenSource();

        await socialManager.DeleteCommentAsync(
            groupId,
            groupFeedCommentData.ParentId,
            groupFeedCommentData.Id,
            localDeleteCommentCts.Token
        );

        // The reload touches UI, so execution returns to the main thread first.
        await Awaitable.MainThreadAsync();
        // Skips the reload when a newer delete or OnDetach has cancelled this request.
        if (localDeleteCommentCts.Token.IsCancellationRequested) {
          return;
        }

        reloadAction?.Invoke();
      }
      catch (OperationCanceledException) {
        // expected
      }
      catch (Exception e) {
        // Failures are only logged with the comment id; unlike reporting, the user gets no
        // message.
        Log.Error(e, "Failed to delete group comment {CommentId}", groupFeedCommentData.Id);
      }
    }

    private async Task ReportComment(string reportText, SocialManager socialManager,
        GroupFeedCommentItemData groupFeedCommentData) {
      try {
        // A null result from the backend counts as failure and shows the error toast, the same as
        // a thrown exception.
        if (await socialManager.CreateReportAsync(
                ReportSubjectType.Message,
                groupFeedCommentData.Id,
                reportText) == null) {
          SocialReportingUtils.ShowReportErrorToastMessage();
          return;
        }

        SocialReportingUtils.ShowSuccessfulReportDialog();
      }
      catch (Exception e) {
        Log.Error(e, "Failed to report content for comment {CommentId}", groupFeedCommentData.Id);
        SocialReportingUtils.ShowReportErrorToastMessage();
      }
    }

    /// <summary>
    /// Cancels a pending delete so it does not reload the feed after this row has been removed.
    /// Nulling the field stops a later cancel or dispose from touching the disposed source.
    /// </summary>
    protected override void OnDetach(DetachFromPanelEvent _) {
      base.OnDetach(_);
      deleteCommentCts?.Cancel();
      deleteCommentCts?.Dispose();
      deleteCommentCts = null;
    }
  }
}
