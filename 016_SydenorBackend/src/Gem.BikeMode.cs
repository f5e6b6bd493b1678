/*
 * Protobuf enum for ERG or bike mode. OriginalName keeps the schema names used by protobuf JSON.
 */
using Google.Protobuf.Reflection;

public enum BikeModeEnum
{
    [OriginalName("BIKE_MODE_ERG")]
    BikeModeErg = 0,

    [OriginalName("BIKE_MODE_BIKE")]
    BikeModeBike = 1,
}
