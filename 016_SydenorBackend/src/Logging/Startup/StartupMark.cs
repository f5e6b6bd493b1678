/*
 * Marks for startup timing: UI start and manual login start.
 */
namespace Sydenor.Backend.Logging.Startup
{
    public static class StartupMark
    {
        public const string UiStart = "ui_start";
        public const string ManualLoginStart = "manual_login_start";
    }
}
