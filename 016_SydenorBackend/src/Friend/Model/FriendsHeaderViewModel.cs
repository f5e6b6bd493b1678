/*
 * Header content for the friends list: a title plus the online and offline friend counts.
 */
using SoldeTia.Bff.Model.Content.Response.Friend;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Friend.Model
{
    public class FriendsHeaderViewModel : IContentData
    {
        public string Title { get; }
        public int OnlineFriendsCount { get; }
        public int OfflineFriendsCount { get; }

        /// <summary>
        /// This constructor leaves Title null and both counts at zero, and the getter-only
        /// properties can't be changed afterwards.
        /// </summary>
        public FriendsHeaderViewModel() {
            
        }

        public FriendsHeaderViewModel(FriendsHeaderViewModelContractData data)
        {
            this.Title = data.Title;
            this.OnlineFriendsCount = data.OnlineFriendsCount;
            this.OfflineFriendsCount = data.OfflineFriendsCount;
        }
    }
}
