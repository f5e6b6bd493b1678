/*
 * Profile summary of one friend: uid, name, avatar, career level, online state, gender, age,
 * country and current club. Nested objects are null until set, and Age is a plain int that
 * defaults to 0.
 */
namespace SoldeTia.Bff.Model.Response
{
    using SoldeTia.Bff.Model.Basic;

    [System.Serializable]
    public class FriendContractData
    {
        public string FirebaseUid { get; set; }

        public string UserName { get; set; }

        public string AvatarUrl { get; set; }

        public CareerSubLevelContractData CareerLevel { get; set; }

        public FriendOnlineStateContractData OnlineState { get; set; }

        public UserGender Gender { get; set; }

        public int Age { get; set; }

        public string CountryCode { get; set; }

        public UserCurrentClubContractData Club { get; set; }
    }
}
