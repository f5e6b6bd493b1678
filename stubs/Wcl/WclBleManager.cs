// Stand-in for WclBleManager (the Windows Bluetooth LE library, a device library): opens the
// Bluetooth radio. The stand-in's radio reports the status RadioStatus names (the radio is on
// unless a test or the start says otherwise); it finds devices only through WclBleWatcher.AddDevice.
using System;

public class WclBleManager : IDisposable
{
    // The status an opened manager reports.
    public static WclBleManagerStatus RadioStatus { get; set; } = WclBleManagerStatus.RadioOn;

    private static long nextRadio;

    public Action<WclBleManager, WclBleManagerStatus> ManagerStatusChanged;

    public bool Active { get; private set; }

    // The opened radio's handle; IntPtr.Zero while closed.
    public IntPtr Radio { get; private set; }

    public int Open()
    {
        if (Active)
            return WclBleErrors.Success;
        Active = true;
        Radio = new IntPtr(System.Threading.Interlocked.Increment(ref nextRadio));
        ManagerStatusChanged?.Invoke(this, RadioStatus);
        return WclBleErrors.Success;
    }

    public int Close()
    {
        if (!Active)
            return WclBleErrors.Success;
        Active = false;
        Radio = IntPtr.Zero;
        ManagerStatusChanged?.Invoke(this, WclBleManagerStatus.Unknown);
        return WclBleErrors.Success;
    }

    public void Dispose()
    {
        Close();
        ManagerStatusChanged = null;
    }
}
