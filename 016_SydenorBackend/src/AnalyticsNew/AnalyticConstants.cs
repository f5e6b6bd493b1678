/*
 * String keys for analytics events, parameters, contexts and versions, grouped into nested static
 * classes. Every member is a const string, so a value is copied into each referencing assembly at
 * compile time. A changed value takes effect in an assembly only after that assembly is rebuilt.
 * The string value, not the member name, is the text that gets reported.
 */
namespace Sydenor.Backend.AnalyticsNew
{
    public static class AnalyticConstants
    {
        /// <summary>
        /// Renaming one of these members changes no reported key, but editing a value changes the
        /// key that readers of the analytics see.
        /// </summary>
        public const string PanoramaUsedEvent                   = "panorama_used_event"; 
        public const string VideoPlayerUsedEvent                = "videoplayer_used";
        public const string AppStartEvent                       = "app_start";

        /// <summary>
        /// Parameter keys for the panorama event, sharing its panorama_used_ prefix.
        /// </summary>
        public const string PanoramaUsedRouteIDParam            = "panorama_used_route_id";
        public const string PanoramaUsedSettingParam            = "panorama_used_setting";
        public const string PanoramaUsedModeParam               = "panorama_used_mode";

        /// <summary>
        /// Parameter keys for the video player event, sharing its videoplayer_used_ prefix.
        /// </summary>
        public const string VideoPlayerUsedRouteIdParam         = "videoplayer_used_route_id";
        public const string VideoPlayerUsedQualityParam         = "videoplayer_used_quality";
        public const string VideoPlayerUsedDownloadedParam      = "videoplayer_used_downloaded";

        /// <summary>
        /// Multiplayer keys prefixed mp_. By name they match the With methods of
        /// ITrainingNetworkMonitoringDataEventCollector. The members MaxLatency and AvgLatency drop
        /// the Mp that their values keep.
        /// </summary>
        public const string MpSuccessConnectionCount            = "mp_success_count";
        public const string MpFailedConnectionCount             = "mp_failed_count";
        public const string MaxLatency                          = "mp_latency_max";
        public const string AvgLatency                          = "mp_latency_avg";
        public const string DisconnectReasons                   = "mp_disconnect_reasons";
        /// <summary>
        /// The key text ends in _second, so the key itself names seconds as the unit, as
        /// network_offline_time_second below does.
        /// </summary>
        public const string MpOfflineTime                       = "mp_offline_time_second";

        /// <summary>
        /// General network keys, without the mp_ prefix of the multiplayer keys.
        /// </summary>
        public const string DisconnectNetCount                  = "network_disconnect_count";
        public const string NetworkOfflineTime                  = "network_offline_time_second";
        
        /// <summary>
        /// Internal, so visible only inside this assembly; they spell the two
        /// AnalyticPanoramaModeType member names in lowercase.
        /// </summary>
        internal const string PanoramaModeSpectatorValue        = "spectator";
        internal const string PanoramaModeTrainingValue         = "training";

        /// <summary>
        /// Lowercase on and off values for toggle-style parameters.
        /// </summary>
        public static class Status
        {
            public const string On                              = "on";
            public const string Off                             = "off";
        }

        /// <summary>
        /// Contexts.ActivityCompleted (activity_completed_context) is a different key from
        /// SnowplowEvents.ActivityCompleted (activity_completed). Name the nested class when
        /// referring to either.
        /// </summary>
        public static class Contexts
        {
            public const string ActivityCompleted               = "activity_completed_context";
            public const string ActivityBase                    = "activity_base_context";
            public const string SensorContextName               = "sensor_context";
            public const string ZwiftProtocolContextName        = "sensor_zwift_protocol_context";
            public const string UnityInputDeviceContextName     = "unity_input_device_context";
            public const string VideoPlayer                     = "video_player_context";
        }

        /// <summary>
        /// Version labels written with hyphens instead of dots, for example 1-0-2 for Version102.
        /// </summary>
        public static class Versions
        {
            public const string Version100                      = "1-0-0";
            public const string Version102                      = "1-0-2";
            public const string Version200                      = "2-0-0";
            public const string Version300                      = "3-0-0";
        }

        /// <summary>
        /// Event names reached as AnalyticConstants.SnowplowEvents plus the member name.
        /// </summary>
        public static class SnowplowEvents
        {
            public const string ActivityCompleted               = "activity_completed";
            public const string ActivityStartRequest            = "activity_start_requested";
            
            public const string TutorialRideStarted             = "tutorial_ride_started";
            public const string TutorialRideCompleted           = "tutorial_ride_completed";

            public const string BuyNowClicked                   = "buy_now_clicked";
            
            /// <summary>
            /// Five sensor connection events; scan, success and failure, manual and automatic each
            /// get their own event name.
            /// </summary>
            public const string SensorScan                      = "sensor_scan";
            public const string SensorAutoConnectionFailed      = "sensor_auto_connection_failed";
            public const string SensorConnection                = "sensor_connection";
            public const string SensorAutoConnection            = "sensor_auto_connection";
            public const string SensorConnectionFailed          = "sensor_connection_failed";

            public const string RideNext                        = "ride_next_interaction";

            public const string ActivityPerformance             = "activity_performance";
            public const string ActivityVideoPerformance        = "activity_video_performance";

            public const string TrainingNetworkMonitorEvent     = "activity_network_event";
            
            /// <summary>
            /// This NewFtpEstimated is an event-name string. SnowplowParams.NewFtpEstimated below
            /// is a nested class of keys, and the enclosing class decides which one a reference
            /// means.
            /// </summary>
            public const string NewFtpEstimated                 = "new_ftp_estimated";
            public const string UnityInputDeviceChanged         = "unity_input_device_changed";
            
            public const string WorkoutTutorialRideStarted      = "workout_tutorial_started";
            /// <summary>
            /// The value sent is workout_tutorial_finished, so search for that text rather than the
            /// member name.
            /// </summary>
            public const string WorkoutTutorialRideCompleted      = "workout_tutorial_finished";
            public const string WorkoutTutorialRideSkipped      = "workout_tutorial_skipped";

            public const string DeepLinkTriggered               = "deeplink_triggered";
        }

        /// <summary>
        /// Parameter keys; DeepLink and NewFtpEstimated nest groups of keys named after those
        /// events.
        /// </summary>
        public static class SnowplowParams
        {
            public static class DeepLink
            {
                public const string Name                        = "deeplink_name";
                public const string Parameters                  = "deeplink_parameters";
            }

            /// <summary>
            /// Common activity keys. HourOffset's value is hour_off_set. ElapsedSeconds and
            /// MovingTime name seconds in their key text.
            /// </summary>
            public const string SessionId                       = "training_session_id";
            public const string StartUtc                        = "start_utc";
            public const string HourOffset                      = "hour_off_set";
            public const string Phase                           = "phase";
            public const string TrainingType                    = "activity_type";
            public const string PowerSourceConnected            = "power_source_connected";
            public const string WorkoutId                       = "workout_id";
            public const string EventSessionId                  = "event_session_id";
            public const string RouteId                         = "route_id";
            public const string ElapsedSeconds                  = "elapsed_time_seconds";
            public const string MovingTime                      = "moving_time_seconds";
            public const string RouteCompletion                 = "route_completion";
            public const string PowerAvailability               = "power_availability";
            public const string VideoDisplayed                  = "video_displayed";
            public const string Drafting                        = "drafting";
            public const string GhostRidersCount                = "ghost_riders_count";
            public const string PacePartnerSettings             = "pace_partner_settings";
            public const string VirtualRidersCount              = "virtual_riders_count";
            public const string RealityLevel                    = "reality_level";
            public const string PinTeleportUsed                 = "pin_teleport_used";
            public const string MultiplayerLimitation           = "mp_limitation";
            
            public const string ActivityId                      = "activity_id";

            /// <summary>
            /// Sensor detail keys. SensorElapsedTime is elapsed_time, a different key from
            /// elapsed_time_seconds above. The Zp keys carry the client and server versions and the
            /// implicit handshake.
            /// </summary>
            public const string SensorType                      = "sensor_type";
            public const string SensorName                      = "sensor_name";
            public const string SensorConnectionInterface       = "sensor_connection_interface";
            public const string SensorElapsedTime               = "elapsed_time";
            public const string SensorManufacturer              = "sensor_manufacturer";
            public const string SensorModel                     = "sensor_model";
            public const string SensorFwRevision                = "sensor_fw_revision";
            public const string SensorSwRevision                = "sensor_sw_revision";
            public const string SensorHwRevision                = "sensor_hw_revision";
            public const string ZpClientVersion                 = "zp_client_version";
            public const string ZpServerVersion                 = "zp_server_version";
            public const string ZpImplicitHandshake             = "zp_implicit_handshake";
            
            /// <summary>
            /// Device keys with a device_ prefix, kept apart from the sensor_ keys above.
            /// </summary>
            public const string DeviceId                = "device_id";
            public const string DeviceName              = "device_name";
            public const string DeviceInterface         = "device_interface";
            public const string DeviceClass             = "device_class";
            public const string DeviceProduct           = "device_product";
            public const string DeviceManufacturer      = "device_manufacturer";
            public const string DeviceChangeType        = "device_change_type";
            public const string DeviceVersion           = "device_version";
            public const string DeviceSerialNumber      = "device_serial_number";

            /// <summary>
            /// Keys for a confirmation, an action type, and the ride-next type and mode.
            /// </summary>
            public const string Confirmed                       = "confirmed";
            public const string ActionType                      = "action_type";
            public const string RideNextTypeName                = "ride_next_type";
            public const string RideNextModeTypeName            = "ride_next_mode";
            
            /// <summary>
            /// Five keys whose names split frame rate into consecutive bands: 0 to 10, 10 to 20, 20
            /// to 25, 25 to 30, and 30 upward. They only name the bands and set no boundary rule.
            /// </summary>
            public const string FpsFrom0To10Duration            = "fps_0_10_duration";
            public const string FpsFrom10To20Duration           = "fps_10_20_duration";
            public const string FpsFrom20To25Duration           = "fps_20_25_duration";
            public const string FpsFrom25To30Duration           = "fps_25_30_duration";
            public const string FpsFrom30ToInfDuration          = "fps_30_inf_duration";

            /// <summary>
            /// One change counter plus five duration keys for auto quality levels 0 to 4.
            /// </summary>
            public const string AutoQualityChangeCount          = "auto_quality_change_count";
            public const string AutoQuality0Duration            = "auto_quality_0_duration";
            public const string AutoQuality1Duration            = "auto_quality_1_duration";
            public const string AutoQuality2Duration            = "auto_quality_2_duration";
            public const string AutoQuality3Duration            = "auto_quality_3_duration";
            public const string AutoQuality4Duration            = "auto_quality_4_duration";

            /// <summary>
            /// Video keys: lag count, duration, player name, start second, and delayed or freezed
            /// counts split by unique and cached.
            /// </summary>
            public const string LagsCount                       = "lags_count";
            public const string DurationSecond                  = "duration_second";
            public const string VideoPlayerName                 = "video_player_name";
            public const string VideoStartSecond                = "video_start_second";
            public const string VideoDelayedCount               = "video_delayed_count";
            public const string VideoUniqueDelayedCount         = "video_unique_delayed_count";
            public const string VideoUniqueDelayedCachedCount   = "video_unique_delayed_cached_count";
            public const string VideoDelayedCachedCount         = "video_delayed_cached_count";
            public const string VideoUniqueFreezedCount         = "video_unique_freezed_count";
            
            /// <summary>
            /// Video load failure and downloaded-state keys.
            /// </summary>
            public const string VideoFailedLoading              = "video_failed_loading";
            public const string VideoIsDownloaded               = "video_is_downloaded";

            /// <summary>
            /// Keys for hardware acceleration, video generation and video frame rate.
            /// </summary>
            public const string HwAccelerationDisabled          = "hw_acceleration_disabled";
            public const string VideoGeneration                 = "video_generation";
            public const string VideoFps                        = "video_fps";

            /// <summary>
            /// Playback counters: seeks, buffering and a separate 1-second buffering pair, read
            /// timeouts, tracks, packets, and decoded and rendered frames.
            /// </summary>
            public const string SeekCount                       = "seek_count";
            public const string BufferingCount                  = "buffering_count";
            public const string BufferingTime                   = "buffering_time";
            public const string Buffering1SCount                = "buffering1s_count";
            public const string Buffering1STime                 = "buffering1s_time";
            public const string ReadPacketTimeouts              = "read_packet_timeouts";
            public const string TrackCount                      = "track_count";
            public const string PlaybackTime                    = "playback_time";
            public const string LoadPacketCount                 = "load_packet_count";
            public const string DecodeFrameCount                = "decode_frame_count";
            public const string RenderFrameCount                = "render_frame_count";
            /// <summary>
            /// Four duration keys for video quality levels 0 to 3, one fewer than the auto quality
            /// levels above.
            /// </summary>
            public const string VideoQuality0Duration           = "video_quality_0_duration";
            public const string VideoQuality1Duration           = "video_quality_1_duration";
            public const string VideoQuality2Duration           = "video_quality_2_duration";
            public const string VideoQuality3Duration           = "video_quality_3_duration";
            public const string TrackSwitchCount                = "track_switch_count";

            /// <summary>
            /// Quality-change failure counters: two for raising quality (packet count, loading
            /// speed) and three for changing it (read frame, send packet, receive frame).
            /// </summary>
            public const string IncreaseQualityPacketCountFailedCount           = "increase_quality_packet_count_failed_count";
            public const string IncreaseQualityPacketLoadingSpeedFailedCount    = "increase_quality_packet_loading_speed_failed_count";
            public const string ChangeQualityReadFrameFailedCount               = "change_quality_read_frame_failed_count";
            public const string ChangeQualitySendPacketFailedCount              = "change_quality_send_packet_failed_count";
            public const string ChangeQualityReceiveFrameFailedCount            = "change_quality_receive_frame_failed_count";
            
            /// <summary>
            /// Reached as AnalyticConstants.SnowplowParams.NewFtpEstimated.CurrentFtp and so on.
            /// </summary>
            public static class NewFtpEstimated
            {
                public const string CurrentFtp                  = "current_ftp";
                public const string NewEstimatedFtp             = "new_estimated_ftp";
                public const string HasAutoEstimatedFtpMode     = "has_auto_ftp_estimation_mode";
            }
        }
    }
}
