/*
 * Online and offline friend counts as two integers; a total would be their sum, which is not
 * stored.
 */
namespace SoldeTia.Bff.Model.Response
{
    [System.Serializable]
    public class FriendsCountsContractData
    {
        public int OnlineFriendsCount { get; set; }

        public int OfflineFriendsCount { get; set; }
    }
}
