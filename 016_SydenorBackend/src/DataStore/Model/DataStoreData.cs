/*
 * Holds the per-user data store payload, which carries only the remote user settings.
 */
using Sydenor.Backend.User.Settings;

namespace Sydenor.Backend.DataStore.Model
{
    public class DataStoreData
    {
        public UserSettingsDataRemote UserSettings { get; set; }
    }
}
