/*
 * Turns incoming notification pop-up messages into PopUpViewModel objects and queues them until a
 * consumer pulls them one at a time. Each view model carries texts, an optional reward set for
 * completed-entity notifications, and up to two buttons. A button's action first records its
 * impression through the notification manager and then either hands a deep link to the deep-link
 * processor or opens a web URL. On platforms without an external browser, the URL is shown in a QR
 * dialog instead. Reward parts are resolved through the avatar parts manager, and presets are
 * expanded into their parts through the asset instance manager.
 */
using Sydenor.Backend;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Notification;
using Sydenor.Backend.Notification.Messages;
using Sydenor.Backend.Notification.Model;
using Sydenor.Backend.Notification.Model.Customizations;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UserProfile.AvatarSetup;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Notification.PopUp
{
    public class NotificationPopUpController : EventAggregatorSubscriber, INotificationPopUpController, IHandle<NewNotificationPopUpsMessage>
    {
        private const string NewWindowIconPath = "Images/Design3/icon-new-window";

        private readonly IAvatarPartsManager avatarPartsManager;
        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly DeepLinkProcessor deepLinkProcessor;
        private readonly SydenorUrlProvider urlProvider;
        private readonly INotificationManager notificationManager;

        /// <summary>
        /// Pending pop-ups are served first in, first out. Duplicates are checked only against
        /// pop-ups still waiting, so an id that has already been dequeued can be queued again by a
        /// later message.
        /// </summary>
        private readonly Queue<PopUpViewModel> popUpQueue = new Queue<PopUpViewModel>();

        public NotificationPopUpController(
            INotificationManager notificationManager,
            IAvatarPartsManager avatarPartsManager,
            IAssetInstanceManager assetInstanceManager,
            DeepLinkProcessor deepLinkProcessor,
            SydenorUrlProvider urlProvider)
            : base(null, true)
        {
            this.avatarPartsManager = avatarPartsManager ?? throw new ArgumentNullException(nameof(avatarPartsManager));
            this.assetInstanceManager = assetInstanceManager ?? throw new ArgumentNullException(nameof(assetInstanceManager));
            this.deepLinkProcessor = deepLinkProcessor ?? throw new ArgumentNullException(nameof(deepLinkProcessor));
            this.notificationManager = notificationManager ?? throw new ArgumentNullException(nameof(notificationManager));
            this.urlProvider = urlProvider ?? throw new ArgumentNullException(nameof(urlProvider));
        }

        public PopUpViewModel GetNextPopUp()
        {
            // This returns null both when the queue is empty and after disposal, even if items are
            // still queued.
            if (!Disposed && popUpQueue.TryDequeue(out var pop)) return pop;
            return null;
        }

        void IHandle<NewNotificationPopUpsMessage>.Handle(NewNotificationPopUpsMessage message)
        {
            // A null or empty notification list is ignored.
            if (Disposed || message.Notifications.IsNullOrEmpty()) return;
            message.Notifications.ForEach(ntf =>
            {
                // `All` is true on an empty queue, so the first notification is always queued.
                // Because each one is enqueued before the next is checked, a repeated id within
                // the same message is also dropped.
                if (popUpQueue.All(item => item.NotificationId != ntf.Id)) popUpQueue.Enqueue(CreateViewModel(ntf));
            });
        }

        private PopUpViewModel CreateViewModel(Backend.Notification.Model.Notification notification)
        {
            Sydenor.Backend.Notification.Model.PopUpContent content = notification.Content.PopUp;
            PopUpViewModel retValue = new PopUpViewModel(content.Title,content.SubTitle,content.ImageUrl,notification.Id,notification.Type);
            // Rewards are filled only for EntityCompleted notifications whose payload has the
            // matching type. Otherwise Coins and Experience stay null and Parts stays empty.
            if (notification.Type == NotificationType.EntityCompleted)
            {
                if (content.CustomPayload is NotificationEntityCompletedPopUpPayload payload)
                {
                    List<PartDetailData> parts = new List<PartDetailData>();
                    // An empty or null part id adds a null entry, so Parts can contain nulls.
                    foreach (string partId in payload.PartIds) { parts.Add(GetPartDetailData(partId)); }
                    foreach (string presetId in payload.PresetIds) { parts.AddRange(GetPresetPartDetailData(presetId)); }
                    retValue.SetRewards(payload.Coins,payload.Experience,parts);
                }
            }
            if (!content.Actions.IsNullOrEmpty())
            {
                // Only the first two actions become buttons, and any further actions are ignored.
                var primaryAction = content.Actions.First();
                // The closure captures the notification id and this specific action. Web links get
                // the new-window icon.
                retValue.SetPrimaryButton(new PopUpButtonViewModel(() => ProcessAction(notification.Id, primaryAction),primaryAction.Text, primaryAction.IsWebLink ? NewWindowIconPath : null, primaryAction.Impression));

                if (content.Actions.Count > 1)
                {
                    var secondaryAction = content.Actions.ElementAt(1);
                    retValue.SetSecondaryButton(new PopUpButtonViewModel(() => ProcessAction(notification.Id, secondaryAction),secondaryAction.Text, secondaryAction.IsWebLink ? NewWindowIconPath : null, secondaryAction.Impression));
                }
            }
            return retValue;
        }

        private PartDetailData GetPartDetailData(string id)
        {
            return string.IsNullOrEmpty(id)
                ? null
                : avatarPartsManager.GetPart(id);
        }

        private List<PartDetailData> GetPresetPartDetailData(string id)
        {
            // An unknown preset yields an empty list. For a known preset, each part is resolved
            // through GetPartDetailData by its id.
            return assetInstanceManager.GetPresetData(id)?.Parts.Select(p => GetPartDetailData(p.Id)).ToList() ?? new List<PartDetailData>();
        }

        /// <summary>
        /// The method returns false when recording the impression fails, in which case the URL is
        /// not processed. It also returns false when following the action throws. A deep link
        /// returns the processor's own result, and every other path returns true. Actions with
        /// impression None skip the server call.
        /// </summary>
        private async Task<bool> ProcessAction(string notificationId, NotificationAction action)
        {
            if (action.Impression != NotificationImpression.None)
            {
                try
                {
                    await notificationManager.SetNotificationImpressionAsync(notificationId, action.Impression);
                    Log.Info("Pop up impression set succeeded [NotificationID: {NotificationId}, Impression: {Impression}]", notificationId, action.Impression);
                }
                catch (Exception e)
                {
                    Log.Warn(e, "Failed to set pop up impression [NotificationID: {NotificationId}, Impression: {Impression}]", notificationId, action.Impression);
                    return false;
                }
            }

            if (string.IsNullOrEmpty(action.ActionUrl)) return true;
            try
            {
                // A malformed URL makes the Uri constructor throw, which is caught below, logged,
                // and reported as false.
                if (action.IsDeeplink) return ProcessDeepLink(action.ActionUrl);
                await OpenUrl(action.ActionUrl, action.Text);
                return true;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to process pop up action [NotificationID: {NotificationId}, Action: {ActionUrl}]", notificationId, action.ActionUrl);
                return false;
            }
        }

        private bool ProcessDeepLink(string actionUrl)
        {
            return deepLinkProcessor.ProcessDeepLink(new Uri(actionUrl), false);
        }

        private async Task OpenUrl(string actionUrl, string title)
        {
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                // The dialog is only dispatched, so the returned task completes without waiting
                // for the user to close it.
                QRDialog dialog = UIRect.Create<QRDialog>();
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(dialog,
                    () => { dialog.SetData(QRDialogViewModelFactory.CreateFromStringUrl(actionUrl, title)); }));
            }
            else
            {
                try
                {
                    // The URL is first enriched with authentication. Any exception in this block,
                    // including one from the enrichment, falls back to opening the raw URL.
                    global::Sydenor.UI.Common.UIUtils.OpenUrl(await urlProvider.EnrichUrlWithAuth(new Uri(actionUrl)));
                }
                catch
                {
                    global::Sydenor.UI.Common.UIUtils.OpenUrl(actionUrl);
                }
            }
        }

        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
    }

    /// <summary>
    /// Holds one button's label, optional icon path, impression, and an action whose task result
    /// reports whether the action succeeded.
    /// </summary>
    public class PopUpButtonViewModel
    {
        public Func<Task<bool>> Action { get; private set; }
        public string Text { get; private set; }
        public string IconUrl { get; private set; }
        public NotificationImpression Impression { get; private set; }

        public PopUpButtonViewModel(Func<Task<bool>> action, string buttonText, string iconUrl = null, NotificationImpression impression = NotificationImpression.None)
        {
            Action = action;
            Text = buttonText;
            IconUrl = iconUrl;
            Impression = impression;
        }
    }
}
