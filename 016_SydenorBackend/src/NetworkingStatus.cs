/*
 * Networking states; the Protobuf OriginalName attribute keeps each member's wire name.
 */
using pbr = global::Google.Protobuf.Reflection;

public enum NetworkingStatus {
    [pbr::OriginalName("NETWORKING_STATUS_IDLE")] Idle = 0,
    [pbr::OriginalName("NETWORKING_STATUS_CONNECTING")] Connecting = 1,
    [pbr::OriginalName("NETWORKING_STATUS_CONNECTED")] Connected = 2,
}
