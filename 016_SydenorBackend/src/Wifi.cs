/*
 * Wi-Fi security types and connection states, tagged with Protobuf wire names via OriginalName.
 */
using pbr = global::Google.Protobuf.Reflection;

public enum WifiSecurityType {
    [pbr::OriginalName("WIFI_SECURITY_TYPE_OPEN")] Open = 0,
    [pbr::OriginalName("WIFI_SECURITY_TYPE_WEP")] Wep = 1,
    [pbr::OriginalName("WIFI_SECURITY_TYPE_WPA")] Wpa = 2,
    [pbr::OriginalName("WIFI_SECURITY_TYPE_WPA2")] Wpa2 = 3,
    /// <summary>
    /// WpaWpa2 is its own value 4, not a combination of Wpa and Wpa2. The enum has no Flags
    /// attribute, so members are not meant to be OR-ed.
    /// </summary>
    [pbr::OriginalName("WIFI_SECURITY_TYPE_WPA_WPA2")] WpaWpa2 = 4,
}

public enum WifiStatus {
    [pbr::OriginalName("WIFI_STATUS_IDLE")] Idle = 0,
    [pbr::OriginalName("WIFI_STATUS_CONNECTING")] Connecting = 1,
    [pbr::OriginalName("WIFI_STATUS_CONNECTED")] Connected = 2,
    /// <summary>
    /// Error is 3, after the three progress states 0 to 2.
    /// </summary>
    [pbr::OriginalName("WIFI_STATUS_ERROR")] Error = 3,
}
