/*
 * Stores one user's activity upload records as JSON, one record per LocalId GUID, under a per-user
 * activities directory key. Save writes a record and Load reads one back, checking that the stored
 * user and LocalId match the key. LoadAll and RemoveAll list that directory's subkeys and pass
 * each GUID-parsable name to Load or Delete. Every read and write goes through the inherited
 * storage object.
 */
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using Sydenor.Backend.Activity.Model.Upload;
using Sydenor.Backend.Storage;
using PeldaRia.Logging;

namespace Sydenor.Backend.Activity
{
    public class ActivityDao : BaseDao, IActivityDao
    {
        /// <summary>
        /// Every key this DAO builds is scoped to this user id, and Load refuses records whose
        /// stored user differs from it.
        /// </summary>
        private readonly string firebaseUid;
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        
        public ActivityDao(string firebaseUid) : base(null)
        {
            this.firebaseUid = firebaseUid;
        }

        private string ActivitiesUserDirectoryKey => StorageManager.CreateUserKey(firebaseUid, "activities");
        /// <summary>
        /// An activity's key is the user's activities directory key combined with the GUID, so the
        /// same GUID always maps to the same record.
        /// </summary>
        private string GetActivityKey(Guid localId)
        {
            return StorageManager.CreateKey(ActivitiesUserDirectoryKey, localId);
        }

        public string ActivityPath(ActivityUploadData data)
        {
            var key = GetActivityKey(data.LocalId);
            // Only builds the path: the storage directory joined with the key plus ".json"; it
            // does not check that the file exists.
            return System.IO.Path.Combine(this.storage.Dir, key + ".json");
        }

        public ActivityUploadData Load(Guid localId)
        {
            var key = GetActivityKey(localId);
            var activity = this.storage.LoadJson<ActivityUploadData>(key);
            if (activity == null)
            {
                return null;
            }

            var uid = activity.User?.FirebaseUid;
            // A record with no user or a different user is moved aside through MoveError and not
            // returned, so LoadAll leaves it out.
            if (uid != firebaseUid)
            {
                Log.Error("Load: wrong UserId: {UserId}, key: {Key}", uid, key);
                this.storage.MoveError(key);
                return null;
            }

            // A LocalId mismatch is logged and the file is moved aside, but unlike the user check
            // the record is still returned to the caller.
            if (activity.LocalId != localId)
            {
                Log.Error("Load: wrong LocalId: {LocalId}, key: {Key}", activity.LocalId, key);
                this.storage.MoveError(key);
            }

            return activity;
        }

        public void Save(ActivityUploadData activity)
        {
            if (activity == null)
            {
                return;
            }

            var localId = activity.LocalId;
            // An empty GUID would give every such activity the same key, so the record is refused
            // and nothing is written.
            if (localId == default(Guid))
            {
                Log.Error("Cannot save activity without LocalId!");
                return;
            }

            var activityKey = GetActivityKey(localId);
            Log.Info("Saving activity data to local storage -- LocalId: {LocalId}", localId);
            this.storage.SaveJson(activityKey, activity, o => { o.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping; });
        }

        public List<ActivityUploadData> LoadAll()
        {
            var list = new List<ActivityUploadData>();
            // Names under the directory that do not parse as GUIDs are skipped, and records that
            // fail Load's checks are not added.
            var guidStrings = this.storage.GetSubKeys(ActivitiesUserDirectoryKey, true);
            foreach (var guidString in guidStrings)
            {
                if (Guid.TryParse(guidString, out var localId))
                {
                    var data = Load(localId);
                    if (data != null)
                    {
                        list.Add(data);    
                    }
                }
            }

            return list;
        }

        public void Delete(Guid id)
        {
            if (id == default(Guid))
            {
                Log.Error("Cannot delete activity without LocalId");
                return;
            }
            var activityKey = GetActivityKey(id);
            this.storage.Delete(activityKey);
        }
        
        /// <summary>
        /// Deletes each GUID-named subkey one at a time through Delete; names that are not GUIDs
        /// stay in place.
        /// </summary>
        public override void RemoveAll()
        {
            var guidStrings = this.storage.GetSubKeys(ActivitiesUserDirectoryKey, true);
            foreach (var guidString in guidStrings)
            {
                if (Guid.TryParse(guidString, out var localId))
                {
                    Delete(localId);
                }
            }
        }

    }
}
