/*
 * Converts a training activity into the tree of upload objects sent for that activity.
 * FromTrainingActivity is the entry point: it calls one builder per section and passes the
 * roundValues flag down, and each builder passes it on to ActivityRoundingHelper.Round with a
 * fixed number of decimals. Values rounded with RoundDurationSeconds ignore the flag. On null
 * input some builders throw ArgumentNullException and others return null, while missing
 * collections become empty lists. CompleteUserLocation is called separately on the finished user
 * section to add the IP and coordinates, which CreateUser leaves unset.
 */
namespace Sydenor.Backend.Activity.Model.Upload
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::PeldaRia.Logging;
    using global::PeldaRia.Maths;
    using global::PeldaRia.Utils;
    using Sydenor.Backend.Activity.Model.DataContainer;
    using Sydenor.Backend.Career;
    using Sydenor.Backend.Device;
    using Sydenor.Backend.Training;
    using Sydenor.Backend.Training.Route;
    using Sydenor.Backend.User.Model;
    
    public static class ActivityUploadDataHelper
    {
        /// <summary>
        /// Shared static logger, used only by FillInputDeviceData to warn about sensors with an
        /// unexpected interface.
        /// </summary>
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Throws ArgumentNullException on a null activity, which also covers CreateWorkout, since
        /// it reads the activity without its own null check. Route, Workout, Event, Sensors and
        /// ValvoLiaAthlete may come back null. Laps, Pauses and TeleportUsages become empty lists
        /// when the source is null, but a null element inside a source list stays a null entry,
        /// because each Fill method returns null for it. A null result from RoundTimeseries becomes
        /// an empty dictionary.
        /// </summary>
        public static ActivityUploadData FromTrainingActivity(ITrainingActivity trainingActivity, bool roundValues)
        {
            if (trainingActivity == null)
            {
                throw new ArgumentNullException(nameof(trainingActivity));
            }

            return new ActivityUploadData
            {
                SessionId = trainingActivity.TrainingSessionId,
                LocalId = trainingActivity.LocalId,

                // Main fields
                Attributes = CreateAttributes(trainingActivity, roundValues),
                Route = CreateRoute(trainingActivity, roundValues),
                Workout = CreateWorkout(trainingActivity, roundValues),
                Event = CreateEvent(trainingActivity, roundValues),
                Avatar = CreateAvatar(trainingActivity),
                User = CreateUser(trainingActivity, roundValues),
                Sensors = CreateSensors(trainingActivity),
                Laps = trainingActivity.Laps?.Select(l=>FillLapData(l, roundValues)).ToList() ?? new List<ActivityLapUploadData>(),
                Pauses = trainingActivity.Pauses?.Select(p=>FillPauseData(p, roundValues)).ToList() ?? new List<ActivityPausesUploadData>(),
                Timeseries = ActivityRoundingHelper.RoundTimeseries(trainingActivity.Timeseries, roundValues) ?? new Dictionary<SydenorAttribute, IReadOnlyList<double>>(),
                TeleportUsages = trainingActivity.TeleportUsages?.Select(t=>FillTeleportUsagesData(t, roundValues)).ToList() ?? new List<ActivityTeleportUsagesUploadData>(),
                ValvoLiaAthlete = CreateValvoLiaAthleteData(trainingActivity, roundValues)
            };
        }
        

        /// <summary>
        /// HourOffset uses this machine's local time zone at the start instant and keeps only the
        /// whole-hour part of the TimeSpan. An offset of +05:30 gives 5, and -03:30 gives -3.
        /// Elapsed and moving times go through RoundDurationSeconds whatever roundValues says.
        /// Experience is rounded by CareerHelper, not by the rounding flag.
        /// </summary>
        public static ActivityAttributesUploadData CreateAttributes(ITrainingActivity trainingActivity, bool roundValues)
        {
            if (trainingActivity == null)
            {
                throw new ArgumentNullException(nameof(trainingActivity));
            }
            return new ActivityAttributesUploadData
            {
                Title = trainingActivity.Title,
                Phase = trainingActivity.ActivityPhase,
                Experience = CareerHelper.RoundExperience(trainingActivity.PedallingExperience),
                StartDateUtc = trainingActivity.StartTimeUtc,
                ElapsedTimeSeconds = ActivityRoundingHelper.RoundDurationSeconds(trainingActivity.ElapsedTimeInSeconds),
                MovingTimeSeconds = ActivityRoundingHelper.RoundDurationSeconds(trainingActivity.MovingTimeInSeconds),
                HourOffset = TimeZoneInfo.Local.GetUtcOffset(trainingActivity.StartTimeUtc).Hours,
                RecoveredActivityAfterError = trainingActivity.RecoveredActivityAfterError,
                RateOfPerceivedExertion = trainingActivity.RateOfPerceivedExertion,
                SydenorTrainingLoad = trainingActivity.SydenorTrainingLoad,
                Backup = trainingActivity.IsBackup
            };
        }

        /// <summary>
        /// Returns null both for a null activity and for a CreatorPreview activity, so previews
        /// upload with no route section. The route id is sent as its string form, and the last
        /// position is rounded to 2 decimals when rounding is on.
        /// </summary>
        public static ActivityRouteUploadData CreateRoute(ITrainingActivity trainingActivity, bool roundValues)
        {
            if (trainingActivity == null)
            {
                return null;
            }
            if (trainingActivity.ActivityType == ActivityTrainingType.CreatorPreview)
            {
                return null;
            }
            return new ActivityRouteUploadData
            {
                Id = trainingActivity.RouteId.ToString(),
                LastPositionMeters = ActivityRoundingHelper.Round(trainingActivity.LastRoutePositionMeters, 2, roundValues),
                NearbyRiders = CreateNearbyRiders(trainingActivity.FlyByRiders),
                SegmentsPasses = CreateSegmentPasses(trainingActivity.RouteSegments,roundValues)
            };
        }
        
        
        /// <summary>
        /// Null or empty input gives an empty list, not null. Summaries whose elapsed time is NaN
        /// are dropped: three summaries with one NaN give two passes. The rest keep their order,
        /// and elapsed time is rounded to 3 decimals.
        /// </summary>
        private static List<ActivitySegmentsPassesUploadData> CreateSegmentPasses(List<RouteSegmentsSummaries> trainingActivityRouteSegments, bool roundValues)
        {
            // It may be that for some reason client disable riding platform while performing a training
            if (trainingActivityRouteSegments.IsNullOrEmpty())
            {
                return new List<ActivitySegmentsPassesUploadData>();
            }
            return trainingActivityRouteSegments
                .Where(rs=>!double.IsNaN(rs.ElapsedTimeSeconds))
                .Select(rs=>new ActivitySegmentsPassesUploadData
                {
                    Id = rs.SegmentId,
                    Summaries = new ActivitySegmentSummariesUploadData
                    {
                        ElapsedTimeSeconds = ActivityRoundingHelper.Round(rs.ElapsedTimeSeconds, 3, roundValues)
                    }
                }).ToList();
        }

        /// <summary>
        /// Sorts riders so the largest FlyByTimeInSeconds comes first and keeps only each rider's
        /// FirebaseUid. A null sequence gives an empty list. Riders with equal times keep their
        /// input order, because OrderByDescending is a stable sort.
        /// </summary>
        public static List<ActivityNearbyRiderUploadData> CreateNearbyRiders(IEnumerable<FlyByRiderInfo> flyByRiders)
        {
            return flyByRiders?.OrderByDescending(r => r.FlyByTimeInSeconds)
                                    .Select(r => new ActivityNearbyRiderUploadData
                                    {
                                        FirebaseUid = r.FirebaseUid
                                    }).ToList() 
                                ?? new List<ActivityNearbyRiderUploadData>();
        }
        
        /// <summary>
        /// Requires a non-null activity, since IsWorkout is read straight away. Returns null for
        /// anything that is not a workout. A null WorkoutId gives a null Id rather than an empty
        /// string.
        /// </summary>
        public static ActivityWorkoutUploadData CreateWorkout(ITrainingActivity trainingActivity, bool roundValues)
        {
            if (!trainingActivity.IsWorkout)
            {
                return null;
            }
            return new ActivityWorkoutUploadData
            {
                Id = trainingActivity.WorkoutId?.ToString(),
                Type = trainingActivity.WorkoutType,
                FtpTestResult = CreateFtpTestResult(trainingActivity.FtpTestResult),
                Execution = CreateWorkoutExecution(trainingActivity.WorkoutExecutionData, roundValues)
            };
        }

        /// <summary>
        /// A null execution gives a null section. A null segment list gives an empty list. The
        /// total score is rounded to 1 decimal when rounding is on.
        /// </summary>
        private static ActivityWorkoutExecutionUploadData CreateWorkoutExecution(ActivityWorkoutExecutionData executionData, bool roundValues)
        {
            if (executionData == null)
            {
                return null;
            }

            return new ActivityWorkoutExecutionUploadData
            {
                TotalScorePercentage = ActivityRoundingHelper.Round(executionData.TotalScorePercentage, 1, roundValues),
                Segments = executionData.Segments?.Select(s=> CreateWorkoutSegmentExecution(s, roundValues))?.ToList() ?? new List<ActivityWorkoutSegmentExecutionUploadData>()
            };
        }
        
        /// <summary>
        /// Returns null for a null segment, so the Segments list built in CreateWorkoutExecution
        /// can contain null entries. Score is rounded to 1 decimal and skipped duration to 3.
        /// AverageTarget may be null.
        /// </summary>
        private static ActivityWorkoutSegmentExecutionUploadData CreateWorkoutSegmentExecution(ActivityWorkoutSegmentExecutionData segmentData, bool roundValues)
        {
            if (segmentData == null)
            {
                return null;
            }

            return new ActivityWorkoutSegmentExecutionUploadData
            {
                ScorePercentage = ActivityRoundingHelper.Round(segmentData.ScorePercentage, 1, roundValues),
                SkippedDurationSeconds = ActivityRoundingHelper.Round(segmentData.SkippedDurationSeconds, 3, roundValues),
                AverageTarget = CreateWorkoutSegmentTarget(segmentData.AverageTarget)
            };
        }
        
        /// <summary>
        /// Copies type and value unchanged, with no rounding. A null target gives null.
        /// </summary>
        private static ActivityWorkoutSegmentTargetUploadData CreateWorkoutSegmentTarget(ActivityWorkoutSegmentTargetData targetData)
        {
            if (targetData == null)
            {
                return null;
            }
            return new ActivityWorkoutSegmentTargetUploadData
            {
                Type = targetData.Type,
                Value = targetData.Value
            };
        }

        /// <summary>
        /// Copies the FTP and the last completed test segment index unchanged. Returns null when
        /// the workout has no FTP test result.
        /// </summary>
        private static ActivityFtpTestResultUploadData CreateFtpTestResult(ActivityWorkoutFtpTestResultData ftpTestResult)
        {
            if (ftpTestResult == null)
            {
                return null;
            }
            return new ActivityFtpTestResultUploadData
            {
                Ftp = ftpTestResult.Ftp,
                LastCompletedTestSegmentIndex = ftpTestResult.LastCompletedTestSegmentIndex
            };
        }

        /// <summary>
        /// An event section is built only when both EventId and EventSessionId are set and the
        /// activity type is Race or GroupRide. For example, a GroupRide without a session id, or a
        /// Race with both ids but a different type, yields null. The finish time is rounded to 3
        /// decimals.
        /// </summary>
        public static ActivityEventUploadData CreateEvent(ITrainingActivity trainingActivity, bool roundValues)
        {
            if (trainingActivity == null || trainingActivity.EventId == null || trainingActivity.EventSessionId == null)
            {
                return null;
            }
            if(trainingActivity.ActivityType != ActivityTrainingType.Race &&
               trainingActivity.ActivityType != ActivityTrainingType.GroupRide)
            {
                return null;
            }
            return new ActivityEventUploadData
            {
                Id = trainingActivity.EventId,
                SessionId = trainingActivity.EventSessionId,
                Type = trainingActivity.ActivityType,
                FinishTimeSeconds =ActivityRoundingHelper.Round(trainingActivity.FinishTimeSeconds, 3, roundValues)
            };
        }

        /// <summary>
        /// Throws on null, unlike CreateRoute and CreateEvent. Copies only the frame and wheel-set
        /// ids.
        /// </summary>
        public static ActivityAvatarUploadData CreateAvatar(ITrainingActivity trainingActivity)
        {
            if (trainingActivity == null)
            {
                throw new ArgumentNullException(nameof(trainingActivity));
            }
            return new ActivityAvatarUploadData
            {
                FrameId = trainingActivity.BikeFrameId,
                WheelsId = trainingActivity.BikeWheelSetId
            };
        }
        
        /// <summary>
        /// UserSnapshot is dereferenced many times, so it must be non-null. It must also carry
        /// non-null PowerZones and HearRateZones, because CreateZonesThresholds reads their Items.
        /// Weight is rounded to whole kilograms and FTP to 1 decimal. FtpSource is sent as its enum
        /// member name in lower case. Height is divided by 100 in double before the cast: a
        /// snapshot height of 180 becomes 1.8f.
        /// </summary>
        public static ActivityUserUploadData CreateUser(ITrainingActivity trainingActivity, bool roundValues)
        {
            if (trainingActivity == null)
            {
                throw new ArgumentNullException(nameof(trainingActivity));
            }
            return new ActivityUserUploadData
            {
                FirebaseUid = trainingActivity.UserSnapshot.FirebaseUid,
                WeightKg = ActivityRoundingHelper.Round(trainingActivity.UserSnapshot.WeightInKg, 0, roundValues),
                Power =  new ActivityPowerUploadData
                {
                    Ftp = ActivityRoundingHelper.Round(trainingActivity.UserSnapshot.Ftp, 1, roundValues),
                    FtpSource = trainingActivity.UserSnapshot.FtpSource.ToString().ToLowerInvariant(),
                    ZonesThresholds = CreateZonesThresholds(trainingActivity.UserSnapshot.PowerZones),
                },
                HeartRate = new ActivityHeartRateZonesUploadData
                {
                    Max = trainingActivity.UserSnapshot.MaxHeartRate,
                    ZonesThresholds = CreateZonesThresholds(trainingActivity.UserSnapshot.HearRateZones)
                },
                DeviceId = trainingActivity.DeviceId,
                Client = new ActivityUserClientUploadData
                {
                    Version = trainingActivity.ApplicationVersion,
                    Platform = trainingActivity.ApplicationPlatform
                },
                Age = trainingActivity.UserSnapshot.Age,
                Sex = trainingActivity.UserSnapshot.Gender,
                HeightInMeters = (float)(trainingActivity.UserSnapshot.Height/100d)
            };
        }

        /// <summary>
        /// Always overwrites Ip, even with null. Location is set only when latLon has exactly two
        /// elements, read as [latitude, longitude]. A null, shorter or longer array leaves any
        /// existing Location as it was.
        /// </summary>
        public static void CompleteUserLocation(ActivityUserUploadData user, string ip, double[] latLon)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            user.Ip = ip;
            if (latLon is { Length: 2 })
            {
                user.Location = new ActivityLocationUploadData
                {
                    Latitude = latLon[0],
                    Longitude = latLon[1]
                };
            }
        }

        /// <summary>
        /// Returns null, not an empty dictionary, when there are no items. Each item name is paired
        /// with the value at the same index in GetZoneItemsValue, so that list must line up with
        /// Items and be at least as long. Two items with the same name make ToDictionary throw
        /// ArgumentException.
        /// </summary>
        private static Dictionary<string,int> CreateZonesThresholds(IUserZoneItemsContainer zones)
        {
            if (zones.Items.IsNullOrEmpty())
            {
                return null;
            }
            var itemsValues = zones.GetZoneItemsValue();
            return zones.Items
                .Select((item, index) => new { Key = item.Name, Value = itemsValues[index] })
                .ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// No sensors section is sent when there is no snapshot or its SensorsCount is 0. Otherwise
        /// the device lists default to empty, and the speed-to-power and virtual-shifting flags are
        /// copied as they are.
        /// </summary>
        public static ActivitySensorsUploadData CreateSensors(ITrainingActivity trainingActivity)
        {
            if (trainingActivity?.SensorSetSnapshot == null || trainingActivity.SensorSetSnapshot.SensorsCount ==0)
            {
                return null;
            }
            
            return new ActivitySensorsUploadData
            {
                Sources = CreateSources(trainingActivity.SensorSetSnapshot),
                InputDevices = trainingActivity.SensorSetSnapshot.UnityInputDevices?.Select(FillInputDeviceData).ToList() ?? new List<ActivityInputDeviceUploadData>(),
                Devices =  trainingActivity.SensorSetSnapshot.AllSensors?.Select(FillDeviceData).ToList() ?? new List<ActivityDeviceUploadData>(),
                SpeedToPower = trainingActivity.SensorSetSnapshot.UseSpeedToPowerSensor,
                VirtualShifting = trainingActivity.SensorSetSnapshot.VirtualShifting
            };
        }

        /// <summary>
        /// Returns null for a null sensor, leaving a null entry in Devices. IsTrainer is true when
        /// the sensor's supported source types include the CyclingControllable flag. Protocol is
        /// the interface enum's name. Each Bluetooth characteristic value is copied into a new
        /// array under the same key. PnpId and Services default to empty lists.
        /// </summary>
        private static ActivityDeviceUploadData FillDeviceData(IDeviceInfo sensor)
        {
            if (sensor == null)
            {
                return null;
            }
            return new ActivityDeviceUploadData
            {
                Id = sensor.Address,
                Name = sensor.Name,
                Attributes = sensor.SupportedAttributes?.ToList() ?? new List<SydenorAttribute>(),
                Protocol =  sensor.Interface.ToString(),
                IsTrainer = sensor.SupportedSourceTypes.HasFlag(DeviceSourceType.CyclingControllable),
                BatteryPercentage = sensor.BatteryLevel,
                Manufacturer = new ActivityManufacturerUploadData
                {
                    Name = sensor.Manufacturer,
                    Metadata = sensor.ManufacturerData
                },
                Model = sensor.ModelNumber,
                Serial = sensor.SerialNumber,
                Revision = new ActivityRevisionUploadData
                {
                    Hardware =  sensor.HwRevision,
                    Software = sensor.SwRevision,
                    Firmware = sensor.FwRevision
                },
                Location = sensor.Location,
                Bluetooth = new ActivityBluetoothUploadData
                {
                    PnpId = sensor.PnPId?.ToList() ?? new List<int>(),
                    Services = sensor.BleServices?.ToList() ?? new List<string>(),
                    Characteristics = sensor.BleCharacteristics?.ToDictionary(
                        pair=>pair.Key, 
                        pair=>pair.Value.ToArray()) ?? new Dictionary<string, string[]>()
                },
                SupportedSourceType = sensor.SupportedSourceTypes,
                SupportedCommandType = sensor.SupportedCommands
            };
        }

        /// <summary>
        /// A sensor whose interface is not UnityInputDevice is only logged as a warning; its entry
        /// is still built and returned. ModelNumber is sent as Product and FwRevision as Version.
        /// </summary>
        public static ActivityInputDeviceUploadData FillInputDeviceData(IDeviceInfo sensor)
        {
            if (sensor == null)
            {
                return null;
            }
            if (sensor.Interface != ConnectionInterface.UnityInputDevice)
            {
                Log.Warn("FillInputDeviceData called for non-Unity InputDevice sensor [Name: {Name}, Interface: {Interface}]", sensor.Name, sensor.Interface);
            }
            
            return new ActivityInputDeviceUploadData
            {
                Id = sensor.Address,
                Name = sensor.Name,
                InterfaceName = sensor.UnityInputDeviceInterfaceName,
                Class = sensor.UnityInputDeviceClass,
                Capabilities = sensor.UnityInputDeviceCapabilities,
                Manufacturer = sensor.Manufacturer,
                Product = sensor.ModelNumber,
                SerialNumber = sensor.SerialNumber,
                Version = sensor.FwRevision,
            };
        }

        /// <summary>
        /// Each role list holds only sensor addresses. These match the Id values that
        /// FillDeviceData writes into Devices, so roles link to device details by address. A null
        /// role list becomes an empty list.
        /// </summary>
        private static ActivitySourcesUploadData CreateSources(ISensorSetSnapshot sensorSet)
        {
            if (sensorSet == null)
            {
                return null;
            }
            return new ActivitySourcesUploadData
            {
                Cadence = sensorSet.CadenceSensors?.Select(x => x.Address).ToList() ?? new List<string>(),
                Resistance = sensorSet.ResistanceControlSensors?.Select(x => x.Address).ToList() ?? new List<string>(),
                HeartRate = sensorSet.HeartRateSensors?.Select(x => x.Address).ToList() ?? new List<string>(),
                Power = sensorSet.PowerSensors?.Select(x => x.Address).ToList() ?? new List<string>(),
                RemoteController = sensorSet.RemoteControlSensors?.Select(x => x.Address).ToList() ?? new List<string>()
            };
        }

        /// <summary>
        /// The FromStart fields are the lap's start offsets. The other fields are end minus start:
        /// a lap from 60 s to 180 s elapsed, covering distance 1000 to 2500, gives
        /// ElapsedTimeSeconds 120 and DistanceMeters 1500. Times use RoundDurationSeconds, while
        /// distances follow roundValues with 2 decimals.
        /// </summary>
        public static ActivityLapUploadData FillLapData(Lap lap, bool roundValues)
        {
            if (lap == null)
            {
                return null;
            }
            
            return new ActivityLapUploadData
            {
                Name = lap.Name,
                ElapsedTimeSecondsFromStart = ActivityRoundingHelper.RoundDurationSeconds(lap.StartOffsetElapsedTime),
                MovingTimeSecondsFromStart = ActivityRoundingHelper.RoundDurationSeconds(lap.StartOffsetMovingTime),
                DistanceMetersFromStart = ActivityRoundingHelper.Round(lap.StartDistance, 2, roundValues),
                ElapsedTimeSeconds = ActivityRoundingHelper.RoundDurationSeconds(lap.EndOffsetElapsedTime - lap.StartOffsetElapsedTime),
                MovingTimeSeconds = ActivityRoundingHelper.RoundDurationSeconds(lap.EndOffsetMovingTime - lap.StartOffsetMovingTime),
                DistanceMeters = ActivityRoundingHelper.Round(lap.EndDistance - lap.StartDistance, 2, roundValues)
            };
        }

        /// <summary>
        /// Times are rounded to 3 decimals and distances to 2, and only when roundValues is true.
        /// The distance values before and after the jump are sent separately, not as a difference.
        /// </summary>
        public static ActivityTeleportUsagesUploadData FillTeleportUsagesData(ActivityTeleportUsageData usage, bool roundValues)
        {
            if (usage == null)
            {
                return null;
            }
            return new ActivityTeleportUsagesUploadData
            {
                ElapsedTimeSecondsFromStart = ActivityRoundingHelper.Round(usage.ElapsedTimeSecondsFromStart, 3, roundValues),
                MovingTimeSecondsFromStart = ActivityRoundingHelper.Round(usage.MovingTimeSecondsFromStart, 3, roundValues),
                BeforeJumpDistanceMeters = ActivityRoundingHelper.Round(usage.BeforeJumpDistanceMeters, 2, roundValues),
                AfterJumpDistanceMeters = ActivityRoundingHelper.Round(usage.AfterJumpDistanceMeters, 2, roundValues)
            };
        }

        /// <summary>
        /// Sends only the pause's start offsets and its Duration as ElapsedTimeSeconds. All three
        /// go through RoundDurationSeconds and ignore the rounding flag.
        /// </summary>
        public static ActivityPausesUploadData FillPauseData(Pause pause, bool roundValues)
        {
            if (pause == null)
            {
                return null;
            }
            return new ActivityPausesUploadData
            {
                ElapsedTimeSecondsFromStart = ActivityRoundingHelper.RoundDurationSeconds(pause.StartOffsetElapsedTime),
                MovingTimeSecondsFromStart = ActivityRoundingHelper.RoundDurationSeconds(pause.StartOffsetMovingTime),
                ElapsedTimeSeconds = ActivityRoundingHelper.RoundDurationSeconds(pause.Duration),
            };
        }

        /// <summary>
        /// Returns null when the activity is null or has no ValvoLiaAthlete. Weight is rounded to
        /// whole kilograms when rounding is on. Id, birth year and gender are copied unchanged.
        /// </summary>
        public static ValvoLiaAthleteUploadData CreateValvoLiaAthleteData(ITrainingActivity trainingActivity, bool roundValues)
        {
            if (trainingActivity?.ValvoLiaAthlete == null)
            {
                return null;
            }
            return new ValvoLiaAthleteUploadData
            {
                Id = trainingActivity.ValvoLiaAthlete.Id,
                WeightKg = ActivityRoundingHelper.Round(trainingActivity.ValvoLiaAthlete.WeightKg, 0, roundValues),
                BirthYear = trainingActivity.ValvoLiaAthlete.BirthYear,
                Gender = trainingActivity.ValvoLiaAthlete.Gender
            };
        }
    }
}
