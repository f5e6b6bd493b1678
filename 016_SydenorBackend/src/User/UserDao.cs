/*
 * Stores per-user data through the storage manager, keyed by the user's firebase uid. Each user
 * has a directory holding a "user" entry with remember-me data and a "settings" entry with local
 * settings. Loads pass the result through the base class's uid check and return null when that
 * check fails. Listing and bulk removal walk the sub-keys of the users key, treating each sub-key
 * as a uid.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Storage;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;

namespace Sydenor.Backend.User
{
    public class UserDao : BaseDao
    {
        /// <summary>
        /// Written as AppVersion into local settings that LoadSettings creates.
        /// </summary>
        private readonly string currentPlatformVersion;

        public UserDao(string currentPlatformVersion, IStorageManager storageManager = null)
            : base(storageManager)
        {
            this.currentPlatformVersion = currentPlatformVersion;
        }

        public RememberMeUserData Load(string firebaseUid)
        {
            var key = GetUserDataKey(firebaseUid);
            var data = storage.LoadJson<RememberMeUserData>(key);
            if (!CheckFirebaseUid(data, firebaseUid, key))
            {
                return null;
            }
            return data;
        }

        public void Save(RememberMeUserData user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            storage.SaveJson(GetUserDataKey(user.FirebaseUid), user);
        }

        /// <summary>
        /// Deletes the whole directory of each user that GetAll returns. A folder whose user entry
        /// is missing or fails to load stays on disk.
        /// </summary>
        public override void RemoveAll()
        {
            foreach (var user in GetAll())
            {
                storage.DeleteAll(GetUserDirKey(user.FirebaseUid));
            }
        }

        public List<RememberMeUserData> GetAll()
        {
            var usersKey = StorageManager.CreateUserKey();
            var users = new List<RememberMeUserData>();
            foreach (var subKey in storage.GetSubKeys(usersKey, false))
            {
                var user = Load(subKey);
                if (user != null)
                {
                    users.Add(user);
                }
            }
            return users;
        }

        /// <summary>
        /// Deletes only folders whose name parses as an integer, such as a sub-key "1234", and
        /// leaves uid-named folders alone.
        /// </summary>
        public void RemoveAllLegacyUserFolders()
        {
            foreach (var subKey in storage.GetSubKeys(StorageManager.CreateUserKey(), false))
            {
                if (int.TryParse(subKey, out _))
                {
                    var dirKey = GetUserDirKey(subKey);
                    storage.DeleteAll(dirKey);
                }
            }
        }

        /// <summary>
        /// When create is true and no valid settings are stored, returns a new object holding the
        /// uid and current platform version. That object is not saved; callers that need it on disk
        /// call SaveSettings.
        /// </summary>
        public UserSettingsDataLocal LoadSettings(string firebaseUid, bool create = false)
        {
            var key = GetUserSettingsDataKey(firebaseUid);
            var settings = storage.LoadJson<UserSettingsDataLocal>(key);
            if (!CheckFirebaseUid(settings, firebaseUid, key))
            {
                settings = null;
            }
            if (settings == null && create)
            {
                settings = new UserSettingsDataLocal
                {
                    FirebaseUid = firebaseUid,
                    AppVersion = currentPlatformVersion
                };
            }
            return settings;
        }

        /// <summary>
        /// The first LoadSettings call only tests whether settings exist. The second builds the
        /// default object that is then written.
        /// </summary>
        public void CreateLocalSettingsIfNotExist(string firebaseUid)
        {
            if (LoadSettings(firebaseUid) != null)
            {
                return;
            }
            SaveSettings(LoadSettings(firebaseUid, create: true));
        }

        public void SaveSettings(UserSettingsDataLocal settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            storage.SaveJson(GetUserSettingsDataKey(settings.FirebaseUid), settings);
        }

        private static string GetUserDirKey(string firebaseUid)
        {
            return StorageManager.CreateUserKey(firebaseUid);
        }

        private static string GetUserDataKey(string firebaseUid)
        {
            return StorageManager.CreateUserKey(firebaseUid, "user");
        }

        private static string GetUserSettingsDataKey(string firebaseUid)
        {
            return StorageManager.CreateUserKey(firebaseUid, "settings");
        }
    }
}
