/*
 * Measured and target attributes; EnumMember gives camelCase names to serializers that honour it.
 * Members without an explicit value take the previous value plus one.
 */
using System.Runtime.Serialization; 

namespace Sydenor.Backend
{
    public enum SydenorAttribute
    {
        [EnumMember(Value = "none")]
        None,
        [EnumMember(Value = "heartRate")]
        HeartRate,
        [EnumMember(Value = "cadence")]
        Cadence,
        [EnumMember(Value = "speed")]
        Speed,
        [EnumMember(Value = "power")]
        Power,
        [EnumMember(Value = "altitude")]
        Altitude,
        /// <summary>
        /// PowerBalance jumps to 10, so the values 6 to 9 are unnamed.
        /// </summary>
        [EnumMember(Value = "powerBalance")]
        PowerBalance = 10,
        [EnumMember(Value = "distance")]
        Distance = 12,
        /// <summary>
        /// RouteDistance is 32, declared out of order. It does not collide because the pedal
        /// members below end at 31.
        /// </summary>
        [EnumMember(Value = "routeDistance")]
        RouteDistance = 32,
        [EnumMember(Value = "latitude")]
        Latitude = 18,
        /// <summary>
        /// Implicit, so Longitude is 19, one past Latitude's 18.
        /// </summary>
        [EnumMember(Value = "longitude")]
        Longitude,
        [EnumMember(Value = "targetPower")]
        TargetPower = 23,
        /// <summary>
        /// TargetPowerPerKg, TargetFtp and TargetSlope become 24, 25 and 26.
        /// </summary>
        [EnumMember(Value = "targetPowerPerKg")]
        TargetPowerPerKg,
        [EnumMember(Value = "targetFtp")]
        TargetFtp,
        [EnumMember(Value = "targetSlope")]
        TargetSlope,
        /// <summary>
        /// The four torque and pedal members run 28 to 31.
        /// </summary>
        [EnumMember(Value = "torqueEffectivenessLeft")]
        TorqueEffectivenessLeft = 28,
        [EnumMember(Value = "torqueEffectivenessRight")]
        TorqueEffectivenessRight,
        [EnumMember(Value = "pedalSmoothnessLeft")]
        PedalSmoothnessLeft,
        [EnumMember(Value = "pedalSmoothnessRight")]
        PedalSmoothnessRight,
        [EnumMember(Value = "realityLevel")]
        RealityLevel = 101,
        [EnumMember(Value = "draftingFactor")]
        DraftingFactor = 102
    }
}
