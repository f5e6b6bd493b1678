/*
 * Supplies pop-ups one at a time through GetNextPopUp.
 */
namespace Sydenor.UI.Notification.PopUp
{
    public interface INotificationPopUpController
    {
        PopUpViewModel GetNextPopUp();
    }
}
