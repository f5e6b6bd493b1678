/*
 * Carries a single characteristic notification to event handlers.
 */
namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
	public class WftnpCharacteristicNotificationEventArgs
	{
		public WftnpCharacteristicNotificationEventArgs(WftnpCharacteristicNotification notification)
		{
			Notification = notification;
		}

		public WftnpCharacteristicNotification Notification { get; }
	}
}
