// Stand-in for WclBleErrors (the Windows Bluetooth LE library, a device library): the library's
// result codes, 0 being success.
public static class WclBleErrors
{
    public const int Success = 0;

    public static bool IsSuccessCode(int code) => code == Success;
}
