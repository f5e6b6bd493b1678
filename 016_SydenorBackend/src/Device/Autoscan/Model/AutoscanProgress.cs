namespace Sydenor.Backend.Device.Autoscan.Model
{
    /// <summary>
    /// The stage an autoscan is in: scanning, then connecting the power source, then the others.
    /// </summary>
    public enum AutoscanProgress
    {
        Scan,
        ConnectPower,
        ConnectOther
    }
}
