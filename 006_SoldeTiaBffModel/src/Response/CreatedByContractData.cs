/*
 * Identifies a creator by user name, uid and profile image URL; EventDetailContractData.CreatedBy
 * uses this type.
 */
namespace SoldeTia.Bff.Model.Response
{
    public class CreatedByContractData
    {
        public string UserName { get; set; }

        public string FirebaseUid { get; set; }

        public string ProfileImageUrl { get; set; }
    }
}
