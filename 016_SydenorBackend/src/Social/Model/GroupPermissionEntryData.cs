/*
 * A single permission verdict: whether the action is allowed, and the reason given with it.
 */
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Social.Model {
    public class GroupPermissionEntryData {
        public bool Allowed { get; }
        public string Reason { get; }

        public GroupPermissionEntryData(bool allowed, string reason) {
            Allowed = allowed;
            Reason = reason;
        }
    }
}
