/*
 * Immutable snapshot of one friend, built in a single constructor call from the contract data.
 * Nested parts become app models on the way in: the career level goes through ToCareerLevel, which
 * gives null for a null input, and the online state and club use null-conditional calls. So
 * CareerLevel, OnlineState and Club may each be null on the result.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Friend;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Friend.DeepLink;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Util;
using Sydenor.Backend.Utils;


namespace Sydenor.Backend.Friend.Model
{
    public class FriendData
    {
        public string UserName { get; }
        public string AvatarUrl { get; }
        public string FirebaseUid { get; }
        public FriendOnlineStateData OnlineState { get; }
        public FriendCareerLevelStateData CareerLevel { get; }
        public UserGender Gender { get; }
        public int Age { get; }
        public string CountryCode { get; }
        public UserCurrentClubSnapshot Club { get; }

        /// <summary>
        /// data itself has no null check; the plain fields and the gender conversion read it
        /// directly.
        /// </summary>
        public FriendData(FriendContractData data)
        {
            this.FirebaseUid = data.FirebaseUid;
            this.UserName = data.UserName;
            this.AvatarUrl = data.AvatarUrl;
            this.CareerLevel = data.CareerLevel.ToCareerLevel();
            this.OnlineState = data.OnlineState?.ToOnlineState();
            this.Gender = data.Gender.ToSydenorGender();
            this.Age = data.Age;
            this.CountryCode = data.CountryCode;
            this.Club = data.Club?.ToUserCurrentClubSnapshot();
        }
    }
}
