/*
 * Groups the two optional content sections, each of which is null when the contract lacks it;
 * Notification checks these nulls to decide on pop-ups and notification-center display.
 */
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Notification.Model
{
    public class NotificationContent
    {
        public NotificationCenterContent NotificationCenter { get; }
        public PopUpContent PopUp { get; }
        
        
        public NotificationContent(NotificationContentContractData container)
        {
            NotificationCenter = container.NotificationCenter != null
                ? new NotificationCenterContent(container.NotificationCenter)
                : null;
            
            PopUp = container.PopUp != null ? new PopUpContent(container.PopUp) : null;
        }
    }
}
