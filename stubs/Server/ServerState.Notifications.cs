// Stand-in for the app's servers: a rider's notifications. The other areas create them when
// another rider does something the rider must hear of (a friend request, its acceptance, a club's
// join request and its answer, an invitation); each is kept with the time it was made, reaches the
// rider's /main connections as "notification-created", and stays unseen until the app marks it
// seen. A notification has its notification center part (a message and its actions) and may have a
// pop-up; an action is a deep link of the app or a web address.
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        /// <summary>
        /// How many of the newest notifications the app's "latest" list gives.
        /// </summary>
        private const int LatestNotifications = 20;

        /// <summary>
        /// Gives the rider a new notification: the message (with an image, such as the other
        /// rider's picture) and its actions for the notification center, and a pop-up with that
        /// title when popUpTitle is given; entityId is what it is about. The rider's app hears of
        /// it through its /main connections.
        /// </summary>
        public Notice Notify(Account rider, string entityId, string message, string imageUrl, string popUpTitle, params (string Text, string Url)[] actions) =>
            Notify(rider, entityId, message, imageUrl, popUpTitle, actions.Select(a => (a.Text, a.Url, NotificationImpressionContractData.None, (string)null)).ToArray());

        /// <summary>
        /// As above, with actions that answer the notification: pressing one keeps its impression
        /// as the rider's answer, after which the app shows its text on press instead of the actions.
        /// </summary>
        public Notice Notify(Account rider, string entityId, string message, string imageUrl, string popUpTitle,
            params (string Text, string Url, NotificationImpressionContractData Impression, string OnPressText)[] actions)
        {
            List<NotificationActionContractData> Actions() => actions
                .Select(a => new NotificationActionContractData { Text = a.Text, AppActionUrl = a.Url, Impression = a.Impression, OnPressText = a.OnPressText }).ToList();
            var notice = new Notice
            {
                Id = "notification-" + Guid.NewGuid().ToString("N"), EntityId = entityId, Type = NotificationTypeContractData.Common,
                Status = NotificationStatusContractData.Unseen, CreatedAt = DateTime.UtcNow,
                Content = new NotificationContentContractData
                {
                    NotificationCenter = new NotificationCenterContentContractData { Message = message, ImageUrl = imageUrl, Actions = Actions() },
                    PopUp = popUpTitle == null ? null : new PopUpContentContractData { Title = popUpTitle, SubTitle = message, ImageUrl = imageUrl, Actions = Actions() }
                }
            };
            lock (Gate)
                rider.Notifications.Insert(0, notice);
            PushEntityUpdate(rider.Uid, "notification-created", notice.Id);
            return notice;
        }

        /// <summary>
        /// The rider's newest notifications, seen or not.
        /// </summary>
        public List<Notice> LatestNotificationsOf(Account rider)
        {
            lock (Gate)
                return rider.Notifications.Take(LatestNotifications).ToList();
        }

        /// <summary>
        /// The notification center's page: the notifications with a center part made before the
        /// time (given to the second), the newest first.
        /// </summary>
        public List<Notice> NotificationHistory(Account rider, DateTime createdBefore, int offset, int limit)
        {
            lock (Gate)
                return rider.Notifications.Where(n => n.Content.NotificationCenter != null && n.CreatedAt < createdBefore.AddSeconds(1))
                    .Skip(offset).Take(limit).ToList();
        }

        public void SetNotificationsSeen(Account rider, IEnumerable<string> ids)
        {
            lock (Gate)
                foreach (var notice in rider.Notifications.Where(n => ids.Contains(n.Id)))
                    notice.Status = NotificationStatusContractData.Seen;
        }

        /// <summary>
        /// Keeps the rider's answer to a notification (positive or negative); false for an unknown
        /// notification or answer.
        /// </summary>
        public bool SetNotificationImpression(Account rider, string id, string impression)
        {
            lock (Gate)
            {
                var notice = rider.Notifications.FirstOrDefault(n => n.Id == id);
                if (notice == null || !Enum.TryParse<NotificationImpressionContractData>(impression, true, out var value))
                    return false;
                notice.UserImpression = value;
                return true;
            }
        }
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The rider's notifications, the newest first.
        /// </summary>
        public List<Notice> Notifications { get; set; } = new List<Notice>();
    }

    /// <summary>
    /// A notification with the time it was made.
    /// </summary>
    public sealed class Notice : NotificationContractData
    {
        public DateTime CreatedAt { get; set; }
    }
}
