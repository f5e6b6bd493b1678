/*
 * Online and offline friend counts with a derived total; Clone copies both int fields, so the copy
 * changes independently.
 */
namespace Sydenor.Backend.Friend.Model {
    public class FriendsCountData {
        public int Offline { get; set; }
        public int Online { get; set; }

        public int Total => Offline + Online;

        public FriendsCountData Clone() {
            return (FriendsCountData) this.MemberwiseClone();
        }
    }
}
