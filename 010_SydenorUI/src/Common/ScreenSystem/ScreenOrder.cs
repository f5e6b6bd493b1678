/*
 * Shared ordering numbers for tutorial, loading, toast and debug screens, with debug values set
 * far above the others.
 */
namespace Sydenor.UI.Common.ScreenSystem
{
    public static class ScreenOrder
    {
        // Toasts, overlay, etc.
        public static int TutorialScreen = 98;
        public static int TrainingLoading = 99;
        public static int Toasts = 100;

        public static int AdminDebugView = 998;
        public static int DebugBar = 999;
    }
}
