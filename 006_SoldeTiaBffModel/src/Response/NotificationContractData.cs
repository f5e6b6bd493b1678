namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One notification for the user, with what the notification center and the pop-up show.
    /// </summary>
    [Serializable]
    public class NotificationContractData
    {
        public string Id { get; set; }

        public string EntityId { get; set; }

        public NotificationTypeContractData Type { get; set; }

        public NotificationStatusContractData Status { get; set; }

        public NotificationImpressionContractData UserImpression { get; set; }

        public NotificationContentContractData Content { get; set; }
    }

    /// <summary>
    /// Either part may be null when the notification is not shown there.
    /// </summary>
    [Serializable]
    public class NotificationContentContractData
    {
        public NotificationCenterContentContractData NotificationCenter { get; set; }

        public PopUpContentContractData PopUp { get; set; }
    }

    [Serializable]
    public class NotificationCenterContentContractData
    {
        public string Message { get; set; }

        public string ImageUrl { get; set; }

        public string SubImageUrl { get; set; }

        public NotificationTeaserContractData Teaser { get; set; }

        public List<NotificationActionContractData> Actions { get; set; }

        /// <summary>
        /// Type-specific extra data; its shape depends on the notification type.
        /// </summary>
        public object CustomPayload { get; set; }
    }

    [Serializable]
    public class PopUpContentContractData
    {
        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string ImageUrl { get; set; }

        public List<NotificationActionContractData> Actions { get; set; }

        /// <summary>
        /// Type-specific extra data; its shape depends on the notification type.
        /// </summary>
        public object CustomPayload { get; set; }
    }

    [Serializable]
    public class NotificationTeaserContractData
    {
        public string Title { get; set; }

        public string ImageUrl { get; set; }

        public List<NotificationActionContractData> Actions { get; set; }
    }

    [Serializable]
    public class NotificationActionContractData
    {
        public string Text { get; set; }

        public string OnPressText { get; set; }

        public string AppActionUrl { get; set; }

        /// <summary>
        /// The impression recorded when the user picks this action.
        /// </summary>
        public NotificationImpressionContractData Impression { get; set; }
    }
}
