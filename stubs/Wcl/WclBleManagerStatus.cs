// Stand-in for WclBleManagerStatus (the Windows Bluetooth LE library, a device library): the state
// of the Bluetooth radio that the manager reports.
public enum WclBleManagerStatus
{
    HardwareNotFound,
    UnsupportedRadio,
    RadioOff,
    RadioOn,
    Unknown
}
