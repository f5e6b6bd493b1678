namespace Sydenor.Backend.Device.Autoscan.Model
{
    /// <summary>
    /// Where in the app an autoscan was started from.
    /// </summary>
    public enum AutoscanStartFromType
    {
        General,
        FindDeviceAtLogin,
        TrainerSetup,
        PreRide,
        Tutorial,
        DwfiOnly
    }
}
