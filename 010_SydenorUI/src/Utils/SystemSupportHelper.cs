/*
 * Reports which optional playback features the platform supports. Lottie is reported as
 * unsupported on Windows running on ARM hardware, which is found by asking IsWow64Process2 for the
 * native machine type of the current process. If that check throws, the error is logged and Lottie
 * is treated as unsupported. FFmpeg is reported as supported unconditionally.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using NLog;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.UI.Utils;

public static class SystemSupportHelper
{
    private static readonly ILogger Log = SydenorLogger.GetLogger();

    private const ushort ImageFileMachineARM = 0x01C0; // ARM
    private const ushort ImageFileMachineThumb = 0x01C2; // Thumb (Thumb-2)
    private const ushort ImageFileMachineARMNT = 0x01C4; // ARMv7 (NT)
    private const ushort ImageFileMachineARM64 = 0xAA64; // ARM64

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool IsWow64Process2(
        IntPtr hProcess,
        out ushort pProcessMachine,
        out ushort pNativeMachine);

    public static bool IsFFmpegSupported => true;
    /// <summary>
    /// Evaluated anew on every read, so each access repeats the native query.
    /// </summary>
    public static bool IsLottieSupported => CheckLottieSupport();

    private static bool CheckLottieSupport()
    {
        try
        {
            return !IsWindowsArm();
        }
        catch (Exception e)
        {
            Log.Warn(e, "Lottie support detection failed: " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Takes the first run of digits in the OS description, so "Mac OS X 10.15.7" gives 10. With no
    /// digits, int.Parse throws and 0 is returned.
    /// </summary>
    private static int ReadOSXSystemVersion()
    {
        int majorVersion = 0;
        try
        {
            var match = Regex.Match(SystemInfo.operatingSystem ?? string.Empty, @"\b(\d+)");
            majorVersion = int.Parse(match.Groups[1].Value);
        }
        catch (Exception e)
        {
            Log.Warn("OSX version not recognized: " + e.Message);
        }

        return majorVersion;
    }

    public static bool IsWindowsArm()
    {
        // The native machine is the hardware architecture, not the process's own, so an x64 build
        // emulated on ARM is still detected.
        if (!IsWow64Process2(Process.GetCurrentProcess().Handle, out var processMachine, out var nativeMachine))
        {
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
        }

        bool isArm = nativeMachine == ImageFileMachineARM ||
                     nativeMachine == ImageFileMachineThumb ||
                     nativeMachine == ImageFileMachineARMNT ||
                     nativeMachine == ImageFileMachineARM64;

        if (isArm)
        {
            Log.Info(
                "ARM windows detected: NativeMachine=0x{0:X4}, ProcessMachine=0x{1:X4}",
                nativeMachine,
                processMachine);
        }

        return isArm;
    }
}
