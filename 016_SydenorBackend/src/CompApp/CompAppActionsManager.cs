/*
 * Turns CompApp action messages from the Caliburn.Micro event aggregator into StartTrainingCommand
 * dispatches. The constructor subscribes the instance, and the aggregator begins each of the four
 * explicit IHandle implementations on the UI thread. Each handler drops a message whose Data is
 * null, parses the item id where needed, builds a TrainingPrepareSettingsData and passes it to the
 * app command dispatcher. Dispose unsubscribes from the same aggregator, so the instance keeps
 * receiving messages until it is disposed.
 */
using System;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Utils.Training;
using PeldaRia.Logging;

namespace Sydenor.Backend.CompApp
{
    /// <summary>
    /// Handles messages about user performing actions in external CompApp app
    /// </summary>
    public class CompAppActionsManager : IDisposable,
        IHandle<CompAppActionMessage<CompAppStartTrainingAction>>,
        IHandle<CompAppActionMessage<CompAppStartEventAction>>,
        IHandle<CompAppActionMessage<CompAppStartWorkoutAction>>,
        IHandle<CompAppActionMessage<CompAppStartControlWorkoutAction>>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly IEventAggregator messenger;
        private readonly IAppCommandDispatcher appCommandDispatcher;

        public CompAppActionsManager(IEventAggregator messenger, IAppCommandDispatcher appCommandDispatcher)
        {
            this.messenger = messenger;
            this.appCommandDispatcher = appCommandDispatcher;
            // Subscribing comes last, after both fields are assigned, so any handler the
            // aggregator invokes finds the dispatcher already set.
            this.messenger.SubscribeBeginOnUIThread(this);
        }

        void IHandle<CompAppActionMessage<CompAppStartTrainingAction>>.Handle(CompAppActionMessage<CompAppStartTrainingAction> message)
        {
            // A null message or null payload is ignored without logging, unlike an unparsable id
            // below, which is logged.
            if (message?.Data == null)
            {
                return;
            }

            // ItemId arrives as a string: "42" gives routeId 42 and ride settings for route 42,
            // while "abc" is logged and nothing is dispatched.
            if (!int.TryParse(message.Data.ItemId, out int routeId))
            {
                Log.Error("Failed to parse route id: {ItemId}", message.Data.ItemId);
                return;
            }

            TrainingPrepareSettingsData trainingSettings = TrainingPrepareSettingsData.CreateRide(routeId);
            this.appCommandDispatcher.Dispatch(new StartTrainingCommand(trainingSettings));
        }

        void IHandle<CompAppActionMessage<CompAppStartEventAction>>.Handle(CompAppActionMessage<CompAppStartEventAction> message)
        {
            if (message?.Data == null)
            {
                return;
            }

            // Event ids are passed on as the raw string with no parsing, the lap number is fixed
            // at 0 and the password is forwarded unchanged.
            TrainingPrepareSettingsData trainingSettings =
                TrainingPrepareSettingsData.CreateEvent(message.Data.ItemId, eventLapNumber: 0, eventPassword: message.Data.Password);
            this.appCommandDispatcher.Dispatch(new StartTrainingCommand(trainingSettings));
        }

        void IHandle<CompAppActionMessage<CompAppStartWorkoutAction>>.Handle(CompAppActionMessage<CompAppStartWorkoutAction> message)
        {
            if (message?.Data == null)
            {
                return;
            }

            // Only the workout id is parsed here; the payload's RouteId goes into CreateWorkout as
            // it arrives.
            if (!int.TryParse(message.Data.ItemId, out int workoutId))
            {
                Log.Error("Failed to parse workout id: {ItemId}", message.Data.ItemId);
                return;
            }

            this.appCommandDispatcher.Dispatch(new StartTrainingCommand(TrainingPrepareSettingsData
                .CreateWorkout(workoutId, message.Data.RouteId)));
        }

        void IHandle<CompAppActionMessage<CompAppStartControlWorkoutAction>>.Handle(CompAppActionMessage<CompAppStartControlWorkoutAction> message)
        {
            if (message?.Data == null)
            {
                return;
            }

            if (!int.TryParse(message.Data.ItemId, out int routeId))
            {
                Log.Error("Failed to parse routeId id: {ItemId}", message.Data.ItemId);
                return;
            }

            // Built with an object initializer instead of a factory, so only RouteId, target value
            // and type are set and every other setting keeps the default of a new
            // TrainingPrepareSettingsData.
            this.appCommandDispatcher.Dispatch(new StartTrainingCommand(new TrainingPrepareSettingsData()
            {
                RouteId = routeId,
                ControlWorkoutTargetValue = message.Data.TargetValue,
                ControlWorkoutType = message.Data.Type
            }));
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does work, so unsubscribing happens on an explicit Dispose call
        /// and Dispose(false) does nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.messenger?.Unsubscribe(this);
            }
        }
    }
}
