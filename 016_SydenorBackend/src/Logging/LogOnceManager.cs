/*
 * Keeps two in-memory hash sets, one for the app and one for the current user, and writes each
 * back through its DAO whenever it changes. The app set is loaded in the constructor. The user set
 * exists only after SetFirebaseUid receives a non-empty uid. The CheckAndAdd methods return true
 * only the first time a hash is added, and every access goes through one lock on loggedPerApp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Sydenor.Backend.Logging
{
    [UsedImplicitly]
    public class LogOnceManager
    {
        private LogOncePerUserDao userDao;
        private readonly LogOnceBaseDao appDao;
        private HashSet<int> loggedPerUser;

        private readonly HashSet<int> loggedPerApp = new();

        public LogOnceManager()
        {
            appDao = new LogOncePerAppDao();
            LoadAppDao();
        }

        public void SetFirebaseUid(string firebaseUid)
        {
            // A null or empty uid leaves userDao null, and loggedPerUser then becomes null too, so
            // every later per-user check returns false and nothing is logged once per user.
            userDao = string.IsNullOrEmpty(firebaseUid) ? null : new LogOncePerUserDao(firebaseUid);
            LoadUserDao();
        }

        public bool CheckAndAddLogPerUser(int hash)
        {
            lock (loggedPerApp)
            {
                if (userDao == null)
                    return false;
                // HashSet.Add returns false for a hash already present, which suppresses the
                // repeat; the set is saved only when it actually grew.
                if (!loggedPerUser.Add(hash))
                    return false;
                SaveUserDao();
                return true;
            }
        }

        public void ClearUserHashes()
        {
            lock (loggedPerApp)
            {
                loggedPerUser?.Clear();
                SaveUserDao();
            }
        }

        public bool CheckAndAddLogPerApp(int hash)
        {
            lock (loggedPerApp)
            {
                if (!loggedPerApp.Add(hash))
                    return false;
                SaveAppDao();
                return true;
            }
        }

        public void ClearAppHashes()
        {
            lock (loggedPerApp)
            {
                loggedPerApp.Clear();
                SaveAppDao();
            }
        }

        private void LoadUserDao()
        {
            loggedPerUser = userDao?.Load();
        }

        private void SaveUserDao()
        {
            userDao?.Save(loggedPerUser);
        }

        private void LoadAppDao()
        {
            loggedPerApp.UnionWith(appDao.Load());
        }

        private void SaveAppDao()
        {
            appDao?.Save(loggedPerApp);
        }
    }
}
