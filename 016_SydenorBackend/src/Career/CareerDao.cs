/*
 * Stores a user's career data as JSON through the storage layer. The level tree and histogram sit
 * under fixed keys shared by every user, while career info and achievements sit under a per-user
 * directory built from FirebaseUid. Saves that carry a user id fill it in when empty and reject a
 * mismatch before anything is written. The info load drops data that fails the base class's user
 * check. TryReorganize moves info found at the bare user directory key to its nested key.
 */
using System.Collections.Generic;
using System;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Career.CareerInfo;
using Sydenor.Backend.Career.Histogram;
using Sydenor.Backend.Career.Levels;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Career
{
    public class CareerDao : BaseDao
    {
        public string FirebaseUid { get; }
        
        /// <summary>
        /// Per-user prefix for the info and achievements keys; TryReorganize also reads info stored
        /// directly at this bare prefix.
        /// </summary>
        private string CareerUserDirectoryKey =>
            StorageManager.CreateUserKey(this.FirebaseUid, "career");
        
        private string CareerInfoDataKey =>
            StorageManager.CreateKey(new[]
            {
                this.CareerUserDirectoryKey,
                "career"
            });

        /// <summary>
        /// Not scoped by user, so every CareerDao reads and writes the same tree whatever its
        /// FirebaseUid; the histogram key below is shared the same way.
        /// </summary>
        private static string CareerLevelsTreeKey =>
            StorageManager.CreateKey(new[]
            {
                "career",
                "levels"
            });
        
        private static string CareerHistogramKey =>
            StorageManager.CreateKey(new[]
            {
                "career",
                "histogram"
            });

        private string CareerAchievementsDataKey =>
            StorageManager.CreateKey(new[]
            {
                this.CareerUserDirectoryKey,
                "achievements"
            });

        public CareerDao(string firebaseUid, IStorageManager storageManager = null)
            : base(storageManager)
        {
            this.FirebaseUid = firebaseUid;
        }
        
        public List<CareerMainLevelData> LoadCareerLevelsTree() =>
            this.storage.LoadJson<List<CareerMainLevelData>>(CareerLevelsTreeKey);

        public void Save(List<CareerMainLevelData> tree)
        {
            if (tree == null) throw new ArgumentNullException(nameof(tree));
            this.storage.SaveJson(CareerLevelsTreeKey, tree);
        }

        public CareerInfoData LoadCareerInfoData()
        {
            CareerInfoData data = this.storage.LoadJson<CareerInfoData>(this.CareerInfoDataKey);
            // Data that fails CheckFirebaseUid comes back as null, so callers cannot tell rejected
            // data from missing data.
            if (!CheckFirebaseUid(data, this.FirebaseUid, this.CareerInfoDataKey))
            {
                data = null;
            }

            return data;
        }

        public void Save(CareerInfoData careerInfo)
        {
            if (careerInfo == null) throw new ArgumentNullException(nameof(careerInfo));

            // An empty id is filled in on the caller's own object before saving; a differing id
            // throws and nothing is stored.
            if (string.IsNullOrEmpty(careerInfo.FirebaseUid))
            {
                careerInfo.FirebaseUid = this.FirebaseUid;
            }
            else if (careerInfo.FirebaseUid != this.FirebaseUid)
            {
                throw new ArgumentException(
                    $"The id {careerInfo.FirebaseUid} of careerInfo does not match local user id {this.FirebaseUid}", nameof(careerInfo));
            }
            
            this.storage.SaveJson(this.CareerInfoDataKey, careerInfo);
        }
        
        public void Save(CareerHistogramData histogram)
        {
            if (histogram == null) throw new ArgumentNullException(nameof(histogram));
            
            this.storage.SaveJson(CareerHistogramKey, histogram);
        }

        public CareerHistogramData LoadCareerHistogram() => this.storage.LoadJson<CareerHistogramData>(CareerHistogramKey);
        
        public List<CareerAchievementData> LoadCareerAchievements() =>
            this.storage.LoadJson<List<CareerAchievementData>>(this.CareerAchievementsDataKey);

        public void Save(List<CareerAchievementData> achievements)
        {
            if (achievements == null) throw new ArgumentNullException(nameof(achievements));
            
            // Entries are stamped or checked in list order; a mismatch throws mid-loop, leaving
            // earlier entries already stamped and nothing saved.
            achievements.ForEach(a =>
            {
                if (string.IsNullOrEmpty(a.FirebaseUid))
                {
                    a.FirebaseUid = this.FirebaseUid;
                }
                else if (a.FirebaseUid != this.FirebaseUid)
                {
                    throw new ArgumentException(
                        $"The firebaseUid {a.FirebaseUid} of careerInfo does not match local user firebaseUid {this.FirebaseUid}", nameof(a));
                }
            });
            
            this.storage.SaveJson(this.CareerAchievementsDataKey, achievements);
        }

        /// <summary>
        /// Also deletes the shared levels tree and histogram, not just this user's info and
        /// achievements.
        /// </summary>
        public override void RemoveAll()
        {
            this.storage.Delete(CareerLevelsTreeKey);
            this.storage.Delete(this.CareerInfoDataKey);
            this.storage.Delete(this.CareerAchievementsDataKey);
            this.storage.Delete(CareerHistogramKey);
        }

        /// <summary>
        /// Save runs before Delete, so the old copy is removed only after the new key is written; a
        /// uid mismatch makes Save throw and leaves the old key in place.
        /// </summary>
        public void TryReorganize()
        {
            string oldKey = StorageManager.CreateUserKey(this.FirebaseUid, "career");
            CareerInfoData oldInfo = this.storage.LoadJson<CareerInfoData>(oldKey);
            if (oldInfo == null) return;
            
            this.Save(oldInfo);
            this.storage.Delete(oldKey);
        }
    }
}
