/*
 * Pop-up section of a notification: title, optional subtitle and image, actions and a custom
 * payload. Actions is always a list, empty when the contract has none. CustomPayload is whatever
 * NotificationsBffResponseDeserializer left on the contract, which is a
 * NotificationEntityCompletedPopUpPayload for entity-completed notifications that carry one.
 */
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using PeldaRia.Utils;

namespace Sydenor.Backend.Notification.Model
{
    public class PopUpContent
    {
        public string Title { get; }
        public string SubTitle { get; }
        public string ImageUrl { get; }
        public List<NotificationAction> Actions { get; }
        public object CustomPayload { get; }
        
        
        public PopUpContent(PopUpContentContractData container)
        {
            Title = container.Title;
            SubTitle = container.SubTitle;
            ImageUrl = container.ImageUrl;
            Actions = container.Actions.IsNullOrEmpty()
                ? new List<NotificationAction>()
                : container.Actions.ConvertAll(action => new NotificationAction(action));
            CustomPayload = container.CustomPayload;
        }
        
        public bool HasSubTitle => !string.IsNullOrEmpty(SubTitle);
        public bool HasImage => !string.IsNullOrEmpty(ImageUrl);
        public bool HasActions => !Actions.IsNullOrEmpty();
    }
}
