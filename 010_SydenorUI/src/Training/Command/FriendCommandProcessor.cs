/*
 * Turns a friend-teleport command into the start of a training session. A plain teleport
 * dispatches a StartTrainingCommand straight away. Following a friend first awaits the event
 * detail from the event manager, then dispatches with that event's id. Both paths send their
 * command through the UI controller's app command dispatcher.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.Backend.Utils.Training;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Training.Command
{
	public class FriendCommandProcessor : AppCommandProcessorBase<TeleportToFriendCommand>
	{
		private IEventManager eventManager;
		
		public FriendCommandProcessor(IEventManager eventManager)
		{
			// The event manager is required because the follow path depends on it; a null value
			// fails at construction.
			this.eventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
		}
		
		public override void Process(TeleportToFriendCommand command)
		{
			// Any command type other than these two cases is ignored without feedback.
			switch (command.Type)
			{
				case TeleportToFriendCommand.TeleportType.TeleportToFriend:
					ProcessTeleport(command.FriendFirebaseUid, command.RouteId);
					break;
				case TeleportToFriendCommand.TeleportType.FollowFriend:
					// The returned task is not awaited, so Process returns before the event lookup
					// finishes.
					ProcessFollow(command.FriendFirebaseUid, command.RouteId, command.EventId)
						.AsyncCall();
					break;
			}
		}
		
		private void ProcessTeleport(string friendFirebaseUid, int routeId)
		{
			UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(
				TrainingPrepareSettingsData.CreateTeleportToRider(friendFirebaseUid, routeId)));
		}
		
		private async Task ProcessFollow(string friendFirebaseUid, int routeId, string eventId)
		{
			var eventDetail = await eventManager.GetEventDetailAsync(eventId, true);
			// When no event detail comes back, the user sees an error toast and no training is
			// started.
			if (eventDetail == null)
			{
				new Toast(I18n.Get("EventErrorMessage"), ToastStyle.Error).Show(null, true);
				return;
			}
			
			UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(
				TrainingPrepareSettingsData.CreateFollowRider(friendFirebaseUid, routeId, eventDetail.Id)));
		}
	}
}
