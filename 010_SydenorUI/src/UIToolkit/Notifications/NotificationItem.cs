/*
 * Renders one notification-center entry into a UI Toolkit template and wires up its buttons. The
 * constructor fills in the title, images and unread indicator, then SetTeaser and SetActions build
 * the teaser card and the action line from the notification's NotificationCenter payload. Clicks
 * go through ProcessAction, which first records any impression with the notification manager and
 * then opens the action URL as a deep link, in an external browser or in a QR dialog.
 * TriggerAction shows a spinner while that runs, then rebuilds the action line from the updated
 * data. For notifications not yet seen, a polled check reports the id once the item's bottom edge
 * is on screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Notification;
using Sydenor.Backend.Notification.Model;
using Sydenor.Backend.Notification.Model.Customizations;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using VisualElementExtensions = Sydenor.UI.UIToolkit.Common.Elements.Utils.VisualElementExtensions;

namespace Sydenor.UI.UIToolkit.Notifications
{
  using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
  using Notification = Sydenor.Backend.Notification.Model.Notification;
  public class NotificationItem : UitkTemplateScript
  {
    private readonly INotificationManager notificationManager;
    private readonly SydenorUrlProvider urlProvider;
    private readonly DeepLinkProcessor deepLinkProcessor;
    /// <summary>
    /// ProcessAction changes this object through SetImpression, so the SetActions call after an
    /// action reads the user's new impression.
    /// </summary>
    private readonly Notification data;
    /// <summary>
    /// Receives the notification id from CheckMessageSeen, which then unregisters itself.
    /// </summary>
    private readonly Action<string> onSeen;

    public NotificationItem(VisualElement root, Notification data, Action<string> onSeen,
      INotificationManager notificationManager, SydenorUrlProvider urlProvider, DeepLinkProcessor deepLinkProcessor)
      : base(root)
    {
      this.notificationManager = notificationManager;
      this.urlProvider = urlProvider;
      this.deepLinkProcessor = deepLinkProcessor;
      this.onSeen = onSeen;
      this.data = data;

      var payload = data.Content.NotificationCenter;
      // HighlightText only changes bold markup that has no colour of its own.
      root.AssertQ<Label>("Title").text = HighlightText(payload.Message);
      root.AssertQ<RemoteImage>("Image").Url = payload.ImageUrl;
      root.AssertQ<RemoteImage>("SubImage").Url = payload.SubImageUrl;
      // The indicator is shown only for Unseen, but any status other than Seen still gets the
      // visibility check below.
      root.AssertQ("Indicator").SetDisplay(data.Status == NotificationStatus.Unseen);
      SetTeaser(data);
      SetActions(data);

      // Polls every 200 ms rather than every frame. The check removes itself once it has reported
      // the item as seen.
      if (data.Status != NotificationStatus.Seen)
        RegisterUpdateFunc(CheckMessageSeen, TimeSpan.FromMilliseconds(200));
    }

    private void SetTeaser(Notification data)
    {
      var payload = data.Content.NotificationCenter;
      var teaser = payload.Teaser;
      var teaserRoot = Root.AssertQ("Teaser");

      // With no teaser, the whole block is hidden and no click handler is attached.
      if (teaser == null)
      {
        teaserRoot.SetDisplay(false);
        return;
      }

      teaserRoot.SetDisplay(true);

      var teaserImage = teaserRoot.AssertQ<RemoteImage>("TeaserImage");
      teaserImage.Url = teaser.ImageUrl;
      teaserImage.SetDisplay(!string.IsNullOrEmpty(teaser.ImageUrl));

      var teaserButton = teaserRoot.AssertQ<Button>("TeaserButton");

      //if not set - user cannot press
      var action = teaser.Actions.FirstOrDefault(x => !string.IsNullOrEmpty(x.Text));
      // The first action with non-empty text drives the button. If no action qualifies, the button
      // is hidden and its label and icon get null or false.
      teaserButton.SetDisplay(action != null);
      teaserButton.AssertQ<Label>().text = action?.Text?.ToUpper();
      teaserButton.AssertQ<Image>().EnableInClassList("deeplink", action?.IsDeeplink ?? false);

      teaserButton.Clicked(() =>
      {
        ProcessAction(action, data.Id).AsyncCall();
      }, "action/" + data.Id);

      var teaserLabel = teaserRoot.AssertQ<Label>("TeaserLabel");
      var teaserStats = teaserRoot.AssertQ("TeaserStats");

      // A user-stats payload replaces the title label with up to three stat rows. Each row hides
      // when its value is empty: Distance "12 km" with an empty Elevation and Duration shows only
      // the distance row.
      if (data.HasUserStatsPayload)
      {
        var userStatsPayload = payload.CustomPayload as NotificationUserStatsTeaserPayload;
        teaserLabel.SetDisplay(false);

        teaserStats.SetDisplay(true);
        var distance = teaserStats.AssertQ("Distance").AssertQ<Label>();
        var elevation = teaserStats.AssertQ("Elevation").AssertQ<Label>();
        var duration = teaserStats.AssertQ("Duration").AssertQ<Label>();

        distance.text = userStatsPayload.Distance;
        elevation.text = userStatsPayload.Elevation;
        duration.text = userStatsPayload.Duration;

        // The parent is the named row container, so the row's icon hides together with its label.
        distance.parent.SetDisplay(!string.IsNullOrEmpty(userStatsPayload.Distance));
        elevation.parent.SetDisplay(!string.IsNullOrEmpty(userStatsPayload.Elevation));
        duration.parent.SetDisplay(!string.IsNullOrEmpty(userStatsPayload.Duration));
      }
      else
      {
        teaserStats.SetDisplay(false);
        teaserLabel.SetDisplay(true);

        teaserLabel.text = payload.Teaser.Title;
      }
    }

    private void SetActions(Notification data)
    {
      var payload = data.Content.NotificationCenter;
      var buttonsRoot = Root.AssertQ("ActionLine");
      buttonsRoot.SetDisplay(true);

      // Only Button children are removed, so repeated calls don't stack duplicate buttons.
      // PromoLine, Impression and the spinner are fixed children that are reset to hidden here.
      buttonsRoot.ChildrenList().ForEach(x => (x as Button)?.RemoveFromHierarchy());
      buttonsRoot.AssertQ("PromoLine").SetDisplay(false);
      buttonsRoot.AssertQ("Impression").SetDisplay(false);
      buttonsRoot.AssertQ<LoadingSpinner>().SetDisplay(false);

      // Checked in this order: the user-stats promo, then no actions, then an impression already
      // chosen, then the regular buttons.
      if (data.HasUserStatsPayload)
      {
        SetUserStatsAction(data);
        return;
      }

      if (!payload.HasActions)
      {
        buttonsRoot.SetDisplay(false);
        return;
      }

      // Once the user has picked an impression, its summary replaces the buttons.
      if (data.UserImpression != NotificationImpression.None)
      {
        SetImpressionAction(data);
        return;
      }

      SetRegularActions(data);
    }

    private void SetUserStatsAction(Notification data)
    {
      var actionLine = Root.AssertQ("ActionLine");
      var promo = actionLine.AssertQ<Label>("PromoLine");
      var payload = data.Content.NotificationCenter.CustomPayload as NotificationUserStatsTeaserPayload;

      // Both the promo URL and the button text are required. If either is missing, the whole line
      // is hidden, even when promo text exists.
      if (string.IsNullOrEmpty(payload.CompanionAppPromoUrl) ||
          string.IsNullOrEmpty(payload.CompanionAppButtonText))
      {
        actionLine.SetDisplay(false);
        return;
      }

      // A synthetic action with Impression None, so ProcessAction skips the impression request and
      // only handles the URL.
      var actionData = new NotificationAction(new NotificationActionContractData()
      {
        Text = payload.CompanionAppButtonText,
        AppActionUrl = payload.CompanionAppPromoUrl,
        Impression = NotificationImpressionContractData.None
      });
      promo.SetTextOrHide(payload.CompanionAppPromoText);
      actionLine.Add(CreateInlineActionButton(actionData, data.Id));
    }

    private void SetImpressionAction(Notification data)
    {
      var buttonsRoot = Root.AssertQ("ActionLine");
      var impression = buttonsRoot.AssertQ("Impression");
      // Looks up the action whose impression matches the user's choice. If there is no such action
      // or it has no OnPressText, the line is hidden.
      var action = data.Content.NotificationCenter.Actions.FirstOrDefault(x => x.Impression == data.UserImpression);

      if (string.IsNullOrEmpty(action?.OnPressText))
      {
        buttonsRoot.SetDisplay(false);
        return;
      }

      impression.SetDisplay(true);

      var icon = impression.AssertQ<Image>();

      icon.EnableInClassList("positive", data.UserImpression == NotificationImpression.Positive);
      icon.EnableInClassList("negative", data.UserImpression == NotificationImpression.Negative);

      impression.AssertQ<Label>().text = action.OnPressText;
    }

    private void SetRegularActions(Notification data)
    {
      // Null entries and entries with empty text are skipped.
      foreach (var action in data.Content.NotificationCenter.Actions.Where(x => !string.IsNullOrEmpty(x?.Text))
        .ToList())
      {
        Root.AssertQ("ActionLine").Add(CreateActionButton(action, data.Id));
      }
    }

    private Button CreateActionButton(NotificationAction action, string notificationId)
    {
      var button = new Button();
      button.AddToClassList("small");
      // Negative-impression buttons get the alternative style and all others get the default
      // style.
      button.AddToClassList(action.Impression == NotificationImpression.Negative ? "alternative" : "default");
      button.text = action.Text.ToUpper();
      // Regular buttons go through TriggerAction, which shows a spinner and rebuilds the line.
      // Inline buttons call ProcessAction directly.
      button.Clicked(() => { TriggerAction(action, notificationId).AsyncCall(); }, $"{notificationId}/{action.Impression}");
      return button;
    }

    private Button CreateInlineActionButton(NotificationAction action, string notificationId)
    {
      var button = new Button();
      button.AddToClassList("inline");
      button.AddToClassList("action");
      button.text = action.Text.ToUpper();
      button.Clicked(() => { ProcessAction(action, notificationId).AsyncCall(); },
        $"{notificationId}/{action.Impression}");
      return button;
    }

    private async Task TriggerAction(NotificationAction action, string notificationId)
    {
      var buttonsRoot = Root.AssertQ("ActionLine");
      // Hides every child, including the current buttons, before showing the spinner.
      buttonsRoot.ChildrenList().ForEach(x => x.SetDisplay(false));
      buttonsRoot.AssertQ<LoadingSpinner>().SetDisplay(true);

      await ProcessAction(action, notificationId);

      //View was recreated
      if (IsDetached)
        return;

      // Rebuilds whether or not ProcessAction succeeded. On failure the old buttons return. After
      // a stored impression, the impression summary appears instead.
      SetActions(data);
    }

    private async Task<bool> ProcessAction(NotificationAction action, string notificationId)
    {
      // The impression is sent before any URL is opened. If sending it throws, the method returns
      // false and the URL is never opened.
      if (action.Impression != NotificationImpression.None)
      {
        try
        {
          await notificationManager.SetNotificationImpressionAsync(notificationId, action.Impression, default);
          Log.Info("Notification impression set succeeded [NotificationID: {NotificationId}, Impression: {Impression}]",
            notificationId, action.Impression);
          // Updating the local data is what lets SetActions show the impression summary
          // afterwards.
          data.SetImpression(action.Impression);
        }
        catch (Exception ex)
        {
          Log.Warn(ex,
            "Failed to set notification impression [NotificationID: {NotificationId}, Impression: {Impression}]",
            notificationId, action.Impression);
          return false;
        }
      }

      // An action with no URL counts as success once its impression, if any, has been stored.
      if (string.IsNullOrEmpty(action.ActionUrl))
      {
        return true;
      }

      try
      {
        // A malformed URL makes the Uri constructor throw, and the catch below logs it and returns
        // false.
        if (action.IsDeeplink)
        {
          ProcessDeepLink(action.ActionUrl);
        }
        else
        {
          await OpenUrl(action.ActionUrl, action.Text);
        }

        return true;
      }
      catch (Exception ex)
      {
        Log.Warn(ex, "Failed to process notification action [NotificationID: {NotificationId}, Action: {ActionUrl}]",
          notificationId, action.ActionUrl);
        return false;
      }
    }

    private void ProcessDeepLink(string actionUrl)
    {
      deepLinkProcessor.ProcessDeepLink(new Uri(actionUrl), false);
    }

    private async Task OpenUrl(string actionUrl, string title)
    {
      // With an external browser available, the URL gets auth added before it opens. Otherwise a
      // QR dialog is built from the plain URL, titled with the action text.
      if (AppConfig.CanUseExternalBrowser)
      {
        var uri = await urlProvider.EnrichUrlWithAuth(new Uri(actionUrl));
        // Skips opening the URL if the item was detached while the auth URL was being fetched.
        if (IsDetached)
          return;
        UIUtils.OpenUrl(uri);
      }
      else
      {
        var dialog = QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl(actionUrl, title));
        ParentScreen.ShowDialog(dialog, true);
      }
    }

    private void CheckMessageSeen()
    {
      // A bottom edge below the screen height means the item isn't fully visible yet. For example,
      // yMax 1100 against a height of 1080 waits for the next poll.
      if (Root.worldBound.yMax > ParentScreen.RootVisualElement.resolvedStyle.height)
        return;

      onSeen?.Invoke(data.Id);
      UnRegisterUpdateFunc(CheckMessageSeen);
    }

    private static string HighlightText(string text)
    {
      // Applies only when both bold tags are present and no colour tag exists. For example, "Try
      // <b>new</b>" becomes "Try <b><color=#FFFFFF>new</color></b>".
      if (text != null && text.Contains("<b>") && text.Contains("</b>") && !text.Contains("<color"))
      {
        return text.Replace("<b>", "<b><color=#FFFFFF>").Replace("</b>", "</color></b>");
      }
      else
      {
        return text;
      }
    }
  }
}
