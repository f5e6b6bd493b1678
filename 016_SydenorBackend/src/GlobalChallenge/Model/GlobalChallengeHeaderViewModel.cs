/*
 * Copies a challenge header's contract data into get-only properties in the constructor, so the
 * object cannot change afterwards. Values map one-to-one, with IsJoined exposed as Joined; nothing
 * is validated or converted, so dates and strings stay exactly as supplied.
 */
#nullable enable
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using Sydenor.Backend.ContentProvider.Model;
using System;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeHeaderViewModel : IContentData
    {
        public GlobalChallengeHeaderViewModel(GlobalChallengeHeaderViewModelContractData data)
        {
            StartDate = data.StartDate;
            EndDate = data.EndDate;
            LogoUrl = data.LogoUrl;
            Description = data.Description;
            Joined = data.IsJoined;
            RegisteredUsersCount = data.RegisteredUsersCount;
        }

        public DateTime StartDate { get; }

        public DateTime EndDate { get; }

        public string LogoUrl { get; }

        public string Description { get; }

        public bool Joined { get; }

        public int RegisteredUsersCount { get; }
    }
}
