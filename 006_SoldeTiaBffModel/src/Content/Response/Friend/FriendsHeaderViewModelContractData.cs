/*
 * Header for the friends screen: a title and online and offline friend counts.
 */
namespace SoldeTia.Bff.Model.Content.Response.Friend
{
	public class FriendsHeaderViewModelContractData : IContentViewModelContractData
	{
		public string Title { get; set; }

		public int OnlineFriendsCount { get; set; }

		public int OfflineFriendsCount { get; set; }
	}
}
