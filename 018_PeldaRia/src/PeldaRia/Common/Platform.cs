/*
 * Classifies the device as desktop, mobile or tvOS, and as phone or tablet, and reports screen
 * size, safe area and diagonal in inches. OS checks go through RuntimePlatform, so a mock platform
 * set by UpdateWithBuildInfo overrides the real one. That call also caches the safe area and
 * screen size, which the Android and iOS branches of the native resolution read, so it should run
 * on the main thread first.
 */
using UnityEngine;
using Screen = UnityEngine.Device.Screen;
using Application = UnityEngine.Device.Application;
using SystemInfo = UnityEngine.Device.SystemInfo;

namespace PeldaRia.Common
{
    public enum PlatformType
    {
        Mobile,
        Desktop,
        TvOS
    }

    public static class Platform
    {
        static bool? mockIsPhone;
        static RuntimePlatform? mockPlatform;

        static Rect safeArea;
        static Vector2 screenRes;
        
        
        /// <summary>
        /// Passing null clears an earlier mock, so detection falls back to the device.
        /// </summary>
        public static void UpdateWithBuildInfo (bool? mockIsPhone, RuntimePlatform? mockPlatform)
        {
            Platform.mockIsPhone = mockIsPhone;
            Platform.mockPlatform = mockPlatform;
            
            // Read from main thread
            safeArea = Screen.safeArea;
            screenRes = new Vector2((float)Screen.width, (float)Screen.height);
        }

        // -------------------------
        // Screen
        // -------------------------
        public static Vector2 ScreenResolution => new Vector2((float)Screen.width, (float)Screen.height);
        public static Vector2 NativeScreenResolution => GetNativeScreenResolution();
        public static Rect SafeArea => safeArea;
        public static float Dpi => Screen.dpi;
        
        public static float ScreenDiagonal {
            get {
                var dpi = Platform.Dpi;
                
                // An unknown DPI of zero gives a diagonal of 0 rather than a division by zero, so
                // an unmocked Android device then counts as a phone, since 0 is below 7.0.
                if (dpi == 0) 
                    return 0;
                
                var nativeRes = NativeScreenResolution;
                // Pixels over pixels per inch gives inches: 1920x1080 at 96 dpi is about 2203 / 96
                // ≈ 22.9, above the 20.9 big-desktop threshold.
                return nativeRes.magnitude / dpi;
            }
        }

        // -------------------------
        // OS
        // -------------------------
        public static bool IsWindows => RuntimePlatform == RuntimePlatform.WindowsPlayer || RuntimePlatform == RuntimePlatform.WindowsEditor;
        public static bool IsMac => RuntimePlatform == RuntimePlatform.OSXPlayer || RuntimePlatform == RuntimePlatform.OSXEditor;
        public static bool IsEditor => RuntimePlatform == RuntimePlatform.WindowsEditor || RuntimePlatform == RuntimePlatform.OSXEditor;
        
        public static bool IsDesktop => IsWindows || IsMac;
        public static bool IsBigDesktop => IsDesktop && ScreenDiagonal > BigSmallPCThreshold;
        public static bool IsSmallDesktop => IsDesktop && !IsBigDesktop;
        
        public static bool IsTvOs => RuntimePlatform == RuntimePlatform.tvOS;
        public static bool IsIos => RuntimePlatform == RuntimePlatform.IPhonePlayer;
        public static bool IsAndroid => RuntimePlatform == RuntimePlatform.Android;
        public static bool IsMobile => IsIos || IsAndroid;

        public static bool IsIosPhone { get {
            if (!IsIos) return false;
            // A mock phone flag wins; otherwise the device model is matched case-insensitively for
            // "phone".
            return mockIsPhone ?? SystemInfo.deviceModel.ToLower().Contains("phone");
        } }
        
        public static bool IsIosTablet => IsIos && !IsIosPhone;
        
        public static bool IsAndroidPhone { get {
            if (!IsAndroid) return false;
            return mockIsPhone ?? ScreenDiagonal < TabletPhoneThreshold;
        } }
        
        public static bool IsAndroidTablet => IsAndroid && !IsAndroidPhone;
        
        public static bool IsPhone => IsIosPhone || IsAndroidPhone;
        public static bool IsTablet => IsIosTablet || IsAndroidTablet;
        

        /// <summary>
        /// Desktop is also returned for any platform none of the checks recognise.
        /// </summary>
        public static PlatformType Type() {
            if (IsDesktop) return PlatformType.Desktop;
            if (IsMobile) return PlatformType.Mobile;
            if (IsTvOs) return PlatformType.TvOS;
            return PlatformType.Desktop; // Fallback
        }
        
        
        // -------------------------
        // MAIN THREAD REQUIRED
        // -------------------------
        public static RuntimePlatform RuntimePlatform => mockPlatform ?? Application.platform;
        /// <summary>
        /// Bypasses the mock and reads UnityEngine.Application rather than the Device alias.
        /// </summary>
        public static RuntimePlatform NativePlatform => UnityEngine.Application.platform;
    
        /// <summary>
        /// Both thresholds are in inches, public and mutable.
        /// </summary>
        public static float BigSmallPCThreshold = 20.9f;
        public static float TabletPhoneThreshold = 7.0f;

        static Vector2 GetNativeScreenResolution() {
            if (IsEditor) {
                // Needs Camera.main to exist, or this lookup fails.
                var display = Display.displays[Camera.main.targetDisplay];
                var w = (float)display.systemWidth;
                var h = (float)display.systemHeight;
                return new Vector2(w, h);
            }

            if (IsDesktop) {
                // A zero width or height falls through to the display lookup below.
                var res = new Vector2Int(Screen.mainWindowDisplayInfo.width, Screen.mainWindowDisplayInfo.height);
                if (res.x > 0 && res.y > 0) 
                    return res;
            }
            else if (IsAndroid) {
                // Uses the cached safe area, not the full screen, and an empty one falls through.
                if (safeArea.width > 0 && safeArea.height > 0) 
                    return safeArea.size;
            }
            else if (IsIos) {
                // Stays zero until UpdateWithBuildInfo has run.
                return screenRes;
            }

            // Reached for tvOS and for failed desktop or Android checks.
            var mainDisplay = Display.displays[Camera.main.targetDisplay];
            var mainWidth = (float)mainDisplay.systemWidth;
            var mainHeight = (float)mainDisplay.systemHeight;
            return new Vector2(mainWidth, mainHeight);
        }
    }
}
