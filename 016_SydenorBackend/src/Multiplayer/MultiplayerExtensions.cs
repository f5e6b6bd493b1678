/*
 * Converts between the app's rider, trainer and training types and the multiplayer message types.
 * ToRiderInfo and the two runtime-data builders read the main rider and the training state into
 * wire objects. The small mapping methods translate enums, colors and reality levels in each
 * direction. A reality level travels as a byte percentage and comes back as a two-decimal
 * fraction.
 */
using System;
using MPCommon;
using MPCommon.Messages;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.User;
using UnityEngine;

namespace Sydenor.Backend.Multiplayer {
    public static class MultiplayerExtensions {
        public static MPColor ToMpColor(this Color color) {
            // Each channel is scaled from the 0..1 range and truncated by the cast, so 1.0 gives
            // 255 and 0.5 gives 127.
            return new MPColor((byte)(color.r * 255), (byte)(color.g * 255), (byte)(color.b * 255));
        }

        public static RiderInfo ToRiderInfo<TMainRider>(this IMultiplayerTraining<TMainRider> training) where TMainRider : IMultiplayerRider {
            var mainRider = training.MainRider;
            // Only Male maps to Male and every other gender becomes Female. A null career level
            // index is sent as 0xFF, and the reality level is converted to a byte percentage.
            return new RiderInfo {
                Username = mainRider.Username,
                Gender = mainRider.Gender == UserGender.Male ? RiderGender.Male : RiderGender.Female,
                Color = mainRider.UserColor.ToMpColor(),
                Weight = (float)mainRider.Weight,
                AvatarUrl = mainRider.AvatarUrl,
                Ftp = (float)mainRider.Ftp,
                CountryCode = mainRider.CountryCode,
                Team = mainRider.Team,
                CareerLevelIndex = (byte)(training.CurrentCareerLevelIndex ?? 0xFF),
                AvatarInfo = mainRider.AvatarSetup.ToAvatarInfo(),
                FirebaseUid = mainRider.FirebaseUid,
                RealityLevel = training.RealityLevel.ToMpCommonRealityLevel(),
                TrainerType = training.GetTrainerType(),
                RideMode = training.GetRideMode()
            };
        }

        /// <summary>
        /// Inverse of ToMpCommonRealityLevel: 75 becomes 0.75.
        /// </summary>
        public static double ToRealityLevel(this RiderInfo ri) =>
            Math.Round(ri.RealityLevel / 100d, 2);

        /// <summary>
        /// Unlisted values fall through to Unknown, both here and in ToNetRiderRideMode.
        /// </summary>
        public static NetRiderTrainerType ToNetRiderTrainerType(this TrainerType trainerType) =>
            trainerType switch {
                TrainerType.Unknown => NetRiderTrainerType.Unknown,
                TrainerType.Smart => NetRiderTrainerType.SmartTrainer,
                TrainerType.PowerMeter => NetRiderTrainerType.PowerMeter,
                TrainerType.Classic => NetRiderTrainerType.Classic,
                _ => NetRiderTrainerType.Unknown
            };

        public static NetRiderRideMode ToNetRiderRideMode(this MpRideMode rideMode) =>
            rideMode switch {
                MpRideMode.Unknown => NetRiderRideMode.Unknown,
                MpRideMode.Ride => NetRiderRideMode.Ride,
                MpRideMode.GroupRide => NetRiderRideMode.GroupRide,
                MpRideMode.Race => NetRiderRideMode.Race,
                MpRideMode.Workout => NetRiderRideMode.Workout,
                _ => NetRiderRideMode.Unknown
            };
        
        /// <summary>
        /// Rounds to two decimals, scales by 100, then clamps to the byte range. For example, 0.75
        /// gives 75, 1.5 gives 150, 3.0 gives 300 clamped to 255, and a negative level gives 0.
        /// </summary>
        public static byte ToMpCommonRealityLevel(this double realityLevel) {
            var result = Math.Round(realityLevel, 2) * 100;
            if (result < byte.MinValue) {
                return byte.MinValue;
            }
            
            if (result > byte.MaxValue) {
                return byte.MaxValue;
            }
            
            return (byte)result;
        }

        /// <summary>
        /// A null device set gives Unknown, and any resistance controller gives Smart.
        /// </summary>
        public static TrainerType ToTrainerType(this BikeDeviceSet deviceSet) {
            if (deviceSet == null) {
                return TrainerType.Unknown;
            }
            
            // Without a resistance controller, power derived from speed, by the flag or by a
            // SpeedToPowerDevice source, makes the trainer Classic; otherwise it is a PowerMeter.
            if (deviceSet.ResistanceController == null) {
                if (deviceSet.IsPowerFromSpeed || deviceSet.PowerSource is SpeedToPowerDevice) {
                    return TrainerType.Classic;
                }

                if (deviceSet.IsPowerFromSpeed && deviceSet.PowerSource is SpeedToPowerDevice) {
                    return TrainerType.Unknown;
                }

                return TrainerType.PowerMeter;
            }

            return TrainerType.Smart;
        }

        public static UserGender ToUserGender(this RiderGender gender) =>
            gender == RiderGender.Male ? UserGender.Male : UserGender.Female;

        public static RiderRuntimeData CreateNormalRuntimeData<TMainRider>(this IMultiplayerTraining<TMainRider> training) where TMainRider : IMultiplayerRider {
            var runtimeData = new RiderRuntimeData();

            var mainRider = training.MainRider;
            // A missing cadence stays NaN in the message, while a missing power is sent as 0.
            var cadence = mainRider.GetCurrentValue(SydenorAttribute.Cadence);
            runtimeData.Cadence = double.IsNaN(cadence) ? float.NaN : (float)cadence;
            var power = mainRider.GetCurrentValue(SydenorAttribute.Power);
            runtimeData.Power = double.IsNaN(power) ? 0 : (float)power;
            // Time stays zero here; only the race variant fills it.
            runtimeData.Time = 0;
            runtimeData.Distance = (float)mainRider.RouteDistance;
            runtimeData.Speed = (float)mainRider.Speed;

            // Checked in this order, so a prepared training reports Prepared even if it is also
            // paused or finished.
            if (training.IsPrepared) {
                runtimeData.Status = RiderStatus.Prepared;
            }
            else if (training.IsPaused) {
                runtimeData.Status = RiderStatus.Paused;
            }
            else if (training.IsFinished) {
                runtimeData.Status = RiderStatus.Finished;
            }
            else {
                runtimeData.Status = RiderStatus.Running;
            }

            return runtimeData;
        }

        public static RiderRuntimeData CreateOnlineRaceRuntimeData<TMainRider>(this IMultiplayerEvent<TMainRider> training, SplitResult finishResult)
            where TMainRider : IMultiplayerRider {
            // Starts from the normal data and then overrides Status and Time, so a Paused status
            // from it never survives here.
            var runtimeData = CreateNormalRuntimeData(training);
            
            if (finishResult != null) {
                runtimeData.Status = RiderStatus.Finished;
                // A known finish wins regardless of training state, and its time is clamped to
                // int.MaxValue before the cast.
                runtimeData.Time = (int)(finishResult.Time > int.MaxValue ? int.MaxValue : finishResult.Time);
            } else {
                if (training.IsPrepared) {
                    runtimeData.Status = RiderStatus.Prepared;
                    runtimeData.Time = 0;
                }
                else {
                    runtimeData.Status = RiderStatus.Running;
                    // EventTime is scaled by 1000, so 12.5 becomes 12500, and then clamped to
                    // int.MaxValue.
                    var time = training.EventTime * 1000;
                    runtimeData.Time = time > int.MaxValue ? int.MaxValue : (int)time;
                }
            }
            
            return runtimeData;
        }
    }
}
