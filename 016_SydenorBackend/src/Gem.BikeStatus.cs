/*
 * Protobuf enum of bike states, keeping schema names.
 */
using Google.Protobuf.Reflection;

public enum BikeStatus
{
    [OriginalName("BIKE_STATUS_ERROR")]
    Error = 0,

    [OriginalName("BIKE_STATUS_SLEEP")]
    Sleep = 1,

    /// <summary>
    /// Dfu is 5 and no member is 4, so the values are not contiguous.
    /// </summary>
    [OriginalName("BIKE_STATUS_DFU")]
    Dfu = 5,

    [OriginalName("OPERATIONAL_ERG_MODE")]
    OperationalErgMode = 2,

    [OriginalName("OPERATIONAL_BIKE_MODE")]
    OperationalBikeMode = 3,
}
