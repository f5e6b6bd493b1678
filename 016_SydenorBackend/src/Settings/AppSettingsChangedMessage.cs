/*
 * Carries the settings object published after AppSettingsManager saves a change.
 */
namespace Sydenor.Backend.Settings
{
    public class AppSettingsChangedMessage
    {
        public AppSettingsData Data { get; private set; }

        public AppSettingsChangedMessage(AppSettingsData data)
        {
            Data = data;
        }
    }
}
