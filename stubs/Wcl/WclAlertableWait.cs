// Stand-in for WclAlertableWait (the Windows Bluetooth LE library, a device library): chooses how
// the library delivers its callbacks. The stand-in calls its callbacks directly, so there is no
// model to choose.
public static class WclAlertableWait
{
    public static void SetApcSync()
    {
    }
}
