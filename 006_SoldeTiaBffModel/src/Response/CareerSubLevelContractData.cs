/*
 * Names one career sub-level by id, title and badge image URL; FriendContractData.CareerLevel uses
 * this type.
 */
namespace SoldeTia.Bff.Model.Response
{
    [System.Serializable]
    public class CareerSubLevelContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string BadgeUrl { get; set; }
    }
}
