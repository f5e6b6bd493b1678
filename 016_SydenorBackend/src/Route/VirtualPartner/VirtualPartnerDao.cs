/*
 * Saves and loads each route's virtual partner list as JSON under per-user keys for the uid given
 * at construction, with one key per route built from the route id.
 */
using System.Collections.Generic;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Route.VirtualPartner
{
    public class VirtualPartnerDao : BaseDao
    {
        readonly string firebaseUid;

        public VirtualPartnerDao(string firebaseUid) : base(null)
        {
            this.firebaseUid = firebaseUid;
        }

        public List<VirtualPartnerData> Load(int routeId)
        {
            return storage.LoadJson<List<VirtualPartnerData>>(GetKey(routeId));
        }
        
        public void Save(int routeId, List<VirtualPartnerData> vps)
        {
            storage.SaveJson(GetKey(routeId), vps);
        }

        /// <summary>
        /// The root key has the same leading segments as GetKey, so deleting it removes every
        /// route's list for this user.
        /// </summary>
        public override void RemoveAll()
        {
            // Remove all VPs of user
            var rootKey = StorageManager.CreateUserKey(firebaseUid, "routes", "virtual_partners"); 
            storage.DeleteAll(rootKey);
        }

        string GetKey(int routeId)
        {
            return StorageManager.CreateUserKey(firebaseUid, "routes", "virtual_partners", $"{routeId}_vp");
        }
    }
}
