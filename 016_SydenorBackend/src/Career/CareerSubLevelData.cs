/*
 * Builds an immutable sub-level record from either a contract response or a friend's career level
 * state, copying id, title and badge URL once at construction.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Friend.Model;

namespace Sydenor.Backend.Career
{
    public class CareerSubLevelData
    {
        public CareerSubLevelData (CareerSubLevelContractData data)
        {
            Id = data.Id;
            Title = data.Title;
            BadgeUrl = data.BadgeUrl;
        }

        public CareerSubLevelData (FriendCareerLevelStateData friendCareerData)
        {
            // A null friend state is rejected with ArgumentNullException before any field is read.
            if (friendCareerData == null)
            {
                throw new ArgumentNullException(nameof(friendCareerData));
            }

            Id = friendCareerData.Id;
            Title = friendCareerData.Title;
            BadgeUrl = friendCareerData.BadgeUrl;
        }

        public string Id { get; }
        public string Title { get; }
        public string BadgeUrl { get; }
    }
}
