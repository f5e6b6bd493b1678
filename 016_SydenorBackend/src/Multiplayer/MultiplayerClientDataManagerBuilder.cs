/*
 * Assembles an IMultiplayerClientDataManager for one client type from values supplied through
 * chained With calls. Build first checks the values every type needs. It then dispatches on the
 * constructor's client type to a private method that checks that type's extra values and wires a
 * fixed set of rider-info, runtime, main-rider, event-finish and kudos adapters into the manager.
 * Each build creates a fresh metrics manager: its runtime statistics object goes to the runtime
 * adapter, and the manager itself is passed on too. Types built on EventRuntimeDataAdapter give
 * one server time processor to both that adapter and the manager; the others get a dummy
 * processor.
 */
using System;
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using MPCommon.Messages;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Multiplayer.DataAdapter.Basic;
using Sydenor.Backend.Multiplayer.DataAdapter.Dummy;
using Sydenor.Backend.Multiplayer.DataAdapter.Event;
using Sydenor.Backend.Multiplayer.DataAdapter.Watch;
using Sydenor.Backend.Multiplayer.Metrics;
using Sydenor.Backend.Multiplayer.Metrics.Dummy;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Network;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Multiplayer {
    public class MultiplayerClientDataManagerBuilder {
        /// <summary>
        /// Fixed at construction; it alone decides which private build method Build runs.
        /// </summary>
        private readonly MultiplayerClientType clientType;

        private RoomId roomId;
        private NetworkControllerSetting settings;
        private NetworkRuntimeDataUpdatePeriod networkRuntimeDataUpdatePeriod;
        /// <summary>
        /// Never validated, so an unset value reaches the manager as
        /// default(ConnectionLimitationStatus).
        /// </summary>
        private ConnectionLimitationStatus connectionLimitationStatus;

        /// <summary>
        /// Only the Ride and WorkoutRide builds require training, while GroupRide and RaceRide
        /// require eventTraining instead.
        /// </summary>
        private IMultiplayerTraining<IMultiplayerRider> training;
        private IMultiplayerEvent<IMultiplayerRider> eventTraining;
        private IEventAggregator messenger;
        /// <summary>
        /// Optional; when it is null, CreateMetricsManager falls back to a dummy that records
        /// nothing.
        /// </summary>
        private IMetricManager metricManager;
        /// <summary>
        /// Preset to a counter on the global clock so the builder works without
        /// WithRiderInfoRequestCounter. The same instance is handed to every manager this builder
        /// builds.
        /// </summary>
        private IRiderInfoRequestCounter riderInfoRequestCounter = new RiderInfoRequestCounter(Clock.ClockInstance);
        private IServerDateTimeProvider dateTimeProvider;
        private EventFinish eventFinishDefinition;
        /// <summary>
        /// Nullable so a start time that was never set can be told apart from DateTime's default;
        /// every event build rejects null.
        /// </summary>
        private DateTime? eventStartUtc;
        /// <summary>
        /// Needed only by the two watch types that take a WatchMainRiderDataAdapter; an empty
        /// string is rejected the same way as null.
        /// </summary>
        private string clientFirebaseUid;

        public MultiplayerClientDataManagerBuilder(MultiplayerClientType clientTypeValue) {
            clientType = clientTypeValue;
        }

        /// <summary>
        /// Each With method stores one value and returns the same builder, so calls chain in any
        /// order and a repeated call overwrites the earlier value.
        /// </summary>
        public MultiplayerClientDataManagerBuilder WithRoomId(RoomId roomIdValue) {
            roomId = roomIdValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithSettings(NetworkControllerSetting settingsValue) {
            settings = settingsValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithUpdatePeriod(NetworkRuntimeDataUpdatePeriod periodValue) {
            networkRuntimeDataUpdatePeriod = periodValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithMetricManager(IMetricManager metricManagerValue) {
            metricManager = metricManagerValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithMessenger(IEventAggregator messengerValue) {
            messenger = messengerValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithRiderInfoRequestCounter(IRiderInfoRequestCounter riderInfoRequestCounterValue) {
            riderInfoRequestCounter = riderInfoRequestCounterValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithConnectionLimitationStatus(ConnectionLimitationStatus connectionLimitationStatusValue) {
            connectionLimitationStatus = connectionLimitationStatusValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithTraining<TMainRider>(IMultiplayerTraining<TMainRider> trainingValue)
            where TMainRider : IMultiplayerRider {
            // The explicit cast runs here, so an object that cannot be viewed as
            // IMultiplayerTraining<IMultiplayerRider> throws InvalidCastException at this call
            // rather than in Build.
            training = (IMultiplayerTraining<IMultiplayerRider>)trainingValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithClientFirebaseUid(string clientFirebaseUidValue) {
            clientFirebaseUid = clientFirebaseUidValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithDateTimeProvider(IServerDateTimeProvider dateTimeProviderValue) {
            dateTimeProvider = dateTimeProviderValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithEventFinish(EventFinish eventFinishDefinitionValue) {
            eventFinishDefinition = eventFinishDefinitionValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithEventStartUtc(DateTime eventStartUtcValue) {
            eventStartUtc = eventStartUtcValue;
            return this;
        }

        public MultiplayerClientDataManagerBuilder WithEvent<TMainRider>(IMultiplayerEvent<TMainRider> eventTrainingValue)
            where TMainRider : IMultiplayerRider {
            // Same cast rule as WithTraining, checked against
            // IMultiplayerEvent<IMultiplayerRider>.
            eventTraining = (IMultiplayerEvent<IMultiplayerRider>)eventTrainingValue;
            return this;
        }

        /// <summary>
        /// Checks the four values every client type needs and throws on the first one missing.
        /// Type-specific values are checked afterwards by each private build method.
        /// </summary>
        private void BasicValidate() {
            // RoomId is compared with its default, so a builder whose WithRoomId was never called,
            // or was given the default, fails here.
            if (roomId.Equals(default(RoomId))) {
                throw new ArgumentException("Room id is not valid", nameof(roomId));
            }

            if (settings == null) {
                throw new ArgumentNullException(nameof(settings));
            }

            if (networkRuntimeDataUpdatePeriod == null) {
                throw new ArgumentNullException(nameof(networkRuntimeDataUpdatePeriod));
            }

            if (messenger == null) {
                throw new ArgumentNullException(nameof(messenger));
            }
        }

        public IMultiplayerClientDataManager Build() {
            // Validation runs before the switch, so even an unsupported client type reports a
            // missing common value first.
            BasicValidate();

            switch (clientType) {
                case MultiplayerClientType.RideWatch:
                    return BuildRideWatch();
                case MultiplayerClientType.Ride:
                    return BuildRide();
                case MultiplayerClientType.RaceWatch:
                    return BuildRaceWatch();
                case MultiplayerClientType.RaceRide:
                    return BuildRaceRide();
                case MultiplayerClientType.GroupRide:
                    return BuildGroupRide();
                case MultiplayerClientType.GroupRideWatch:
                    return BuildGroupRideWatch();
                case MultiplayerClientType.WorkoutRide:
                    return BuildWorkoutRide();
                // Reached for any MultiplayerClientType value that has no case above.
                default:
                    throw new ArgumentOutOfRangeException(nameof(clientType),
                        "Multiplayer data client cannot be built, unsupported client type");
            }
        }

        /// <summary>
        /// Needs the server clock, the event start and the watched rider's id, but no local
        /// training or event.
        /// </summary>
        private IMultiplayerClientDataManager BuildGroupRideWatch() {
            if (dateTimeProvider == null) {
                throw new ArgumentNullException(nameof(dateTimeProvider));
            }

            if (eventStartUtc.HasValue is false) {
                throw new ArgumentNullException(nameof(eventStartUtc));
            }

            if (string.IsNullOrEmpty(clientFirebaseUid)) {
                throw new ArgumentNullException(nameof(clientFirebaseUid));
            }

            var mpMetricsManager = CreateMetricsManager();
            // Built without an event, so this processor applies server time-to-start updates for
            // as long as it lives.
            var timeProcessor = new MultiplayerServerTimeProcessor(messenger, dateTimeProvider, eventStartUtc.Value);

            // The same timeProcessor object goes to EventRuntimeDataAdapter and to the manager.
            // Finish and kudos use dummy adapters.
            return new MultiplayerClientDataManager(MultiplayerClientType.GroupRideWatch, roomId,
                connectionLimitationStatus,
                new BasicRiderInfoDataAdapter(settings, networkRuntimeDataUpdatePeriod, false),
                new EventRuntimeDataAdapter(dateTimeProvider, timeProcessor, eventStartUtc.Value,
                    mpMetricsManager.CreateRuntimeDataStatistics()),
                new WatchMainRiderDataAdapter(clientFirebaseUid), new DummyEventFinishDataAdapter(),
                new DummyKudosDataAdapter(), mpMetricsManager, riderInfoRequestCounter, timeProcessor);
        }

        /// <summary>
        /// Needs eventTraining in place of the watched rider's id.
        /// </summary>
        private IMultiplayerClientDataManager BuildGroupRide() {
            if (dateTimeProvider == null) {
                throw new ArgumentNullException(nameof(dateTimeProvider));
            }

            if (eventStartUtc.HasValue is false) {
                throw new ArgumentNullException(nameof(eventStartUtc));
            }

            if (eventTraining == null) {
                throw new ArgumentNullException(nameof(eventTraining));
            }

            var mpMetricsManager = CreateMetricsManager();
            // Passing eventTraining makes the processor ignore time-to-start updates once the
            // event reports IsRunning.
            var timeProcessor = new MultiplayerServerTimeProcessor(messenger, dateTimeProvider, eventStartUtc.Value,
                eventTraining);

            // No finish adapter beyond the dummy, but kudos go through BasicKudosDataAdapter.
            return new MultiplayerClientDataManager(MultiplayerClientType.GroupRide, roomId, connectionLimitationStatus,
                new BasicRiderInfoDataAdapter(settings, networkRuntimeDataUpdatePeriod, false),
                new EventRuntimeDataAdapter(dateTimeProvider, timeProcessor, eventStartUtc.Value,
                    mpMetricsManager.CreateRuntimeDataStatistics()),
                new GroupRideEventMainRiderDataAdapter(eventTraining), new DummyEventFinishDataAdapter(),
                new BasicKudosDataAdapter(), mpMetricsManager, riderInfoRequestCounter, timeProcessor);
        }

        /// <summary>
        /// Same requirements as GroupRide, plus the finish definition that
        /// BasicEventFinishDataAdapter is built from.
        /// </summary>
        private IMultiplayerClientDataManager BuildRaceRide() {
            if (dateTimeProvider == null) {
                throw new ArgumentNullException(nameof(dateTimeProvider));
            }

            if (eventStartUtc.HasValue is false) {
                throw new ArgumentNullException(nameof(eventStartUtc));
            }

            if (eventTraining == null) {
                throw new ArgumentNullException(nameof(eventTraining));
            }

            if (eventFinishDefinition == null) {
                throw new ArgumentNullException(nameof(eventFinishDefinition));
            }

            var mpMetricsManager = CreateMetricsManager();
            var timeProcessor = new MultiplayerServerTimeProcessor(messenger, dateTimeProvider, eventStartUtc.Value,
                eventTraining);

            // Differs from the GroupRide wiring only in RaceEventMainRiderDataAdapter and the real
            // finish adapter.
            return new MultiplayerClientDataManager(MultiplayerClientType.RaceRide, roomId, connectionLimitationStatus,
                new BasicRiderInfoDataAdapter(settings, networkRuntimeDataUpdatePeriod, false),
                new EventRuntimeDataAdapter(dateTimeProvider, timeProcessor, eventStartUtc.Value,
                    mpMetricsManager.CreateRuntimeDataStatistics()),
                new RaceEventMainRiderDataAdapter(eventTraining),
                new BasicEventFinishDataAdapter(eventFinishDefinition),
                new BasicKudosDataAdapter(), mpMetricsManager, riderInfoRequestCounter, timeProcessor);
        }

        /// <summary>
        /// Requires no training or rider id, but does require the finish definition, so a
        /// BasicEventFinishDataAdapter can still be built.
        /// </summary>
        private IMultiplayerClientDataManager BuildRaceWatch() {
            if (dateTimeProvider == null) {
                throw new ArgumentNullException(nameof(dateTimeProvider));
            }

            if (eventStartUtc.HasValue is false) {
                throw new ArgumentNullException(nameof(eventStartUtc));
            }

            if (eventFinishDefinition == null) {
                throw new ArgumentNullException(nameof(eventFinishDefinition));
            }

            var mpMetricsManager = CreateMetricsManager();
            // No event is passed, so time-to-start updates are always applied.
            var timeProcessor = new MultiplayerServerTimeProcessor(messenger, dateTimeProvider, eventStartUtc.Value);

            // With no training supplied, the main-rider and kudos adapters are dummies.
            return new MultiplayerClientDataManager(MultiplayerClientType.RaceWatch, roomId, connectionLimitationStatus,
                new BasicRiderInfoDataAdapter(settings, networkRuntimeDataUpdatePeriod, false),
                new EventRuntimeDataAdapter(dateTimeProvider, timeProcessor, eventStartUtc.Value,
                    mpMetricsManager.CreateRuntimeDataStatistics()),
                new DummyMainRiderDataAdapter(), new BasicEventFinishDataAdapter(eventFinishDefinition),
                new DummyKudosDataAdapter(), mpMetricsManager, riderInfoRequestCounter, timeProcessor);
        }

        /// <summary>
        /// Needs only the watched rider's id beyond the common values. No event clock is involved,
        /// so a DummyMultiplayerServerTimeProcessor is passed.
        /// </summary>
        private IMultiplayerClientDataManager BuildRideWatch() {
            if (string.IsNullOrEmpty(clientFirebaseUid)) {
                throw new ArgumentNullException(nameof(clientFirebaseUid));
            }

            var mpMetricsManager = CreateMetricsManager();
            // The third BasicRiderInfoDataAdapter argument is true for the types built on
            // BasicRuntimeDataAdapter and false for those built on EventRuntimeDataAdapter.
            return new MultiplayerClientDataManager(MultiplayerClientType.RideWatch, roomId,
                connectionLimitationStatus,
                new BasicRiderInfoDataAdapter(settings, networkRuntimeDataUpdatePeriod, true),
                new BasicRuntimeDataAdapter(mpMetricsManager.CreateRuntimeDataStatistics()),
                new WatchMainRiderDataAdapter(clientFirebaseUid), new DummyEventFinishDataAdapter(),
                new DummyKudosDataAdapter(), mpMetricsManager, riderInfoRequestCounter,
                new DummyMultiplayerServerTimeProcessor());
        }

        /// <summary>
        /// Requires only training beyond the common values and uses no event clock.
        /// </summary>
        private IMultiplayerClientDataManager BuildRide() {
            if (training == null) {
                throw new ArgumentNullException(nameof(training));
            }

            var mpMetricsManager = CreateMetricsManager();

            return new MultiplayerClientDataManager(MultiplayerClientType.Ride, roomId, connectionLimitationStatus,
                new BasicRiderInfoDataAdapter(settings, networkRuntimeDataUpdatePeriod, true),
                new BasicRuntimeDataAdapter(mpMetricsManager.CreateRuntimeDataStatistics()),
                new RideMainRiderDataAdapter(training), new DummyEventFinishDataAdapter(), new BasicKudosDataAdapter(),
                mpMetricsManager, riderInfoRequestCounter, new DummyMultiplayerServerTimeProcessor());
        }

        /// <summary>
        /// Wired the same as BuildRide except for WorkoutMainRiderDataAdapter.
        /// </summary>
        private IMultiplayerClientDataManager BuildWorkoutRide() {
            if (training == null) {
                throw new ArgumentNullException(nameof(training));
            }

            var mpMetricsManager = CreateMetricsManager();

            return new MultiplayerClientDataManager(MultiplayerClientType.WorkoutRide, roomId, connectionLimitationStatus,
                new BasicRiderInfoDataAdapter(settings, networkRuntimeDataUpdatePeriod, true),
                new BasicRuntimeDataAdapter(mpMetricsManager.CreateRuntimeDataStatistics()),
                new WorkoutMainRiderDataAdapter(training), new DummyEventFinishDataAdapter(),
                new BasicKudosDataAdapter(), mpMetricsManager, riderInfoRequestCounter,
                new DummyMultiplayerServerTimeProcessor());
        }

        /// <summary>
        /// Falls back to the dummy both when no IMetricManager was set and when it returns null. It
        /// is called once per build, so the runtime statistics and the manager passed on come from
        /// one object.
        /// </summary>
        private IMultiplayerMetricsManager CreateMetricsManager() =>
            metricManager?.CreateMultiplayerMetricsManager() ?? new DummyMultiplayerMetricsManager();
    }
}
