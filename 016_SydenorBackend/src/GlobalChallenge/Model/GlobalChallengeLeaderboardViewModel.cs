/*
 * Builds the leaderboard view model from contract data: the unit system is translated with
 * ToSydenorUnitSystem, and each entry, plus the optional user entry, goes through
 * GlobalChallengeConverter into a GlobalChallengeLeaderboardData.
 */
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.User.Util;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeLeaderboardViewModel : IContentData
    {
        public GlobalChallengeLeaderboardViewModel(GlobalChallengeLeaderboardViewModelContractData data)
        {
            UnitSystem = data.UnitSystem.ToSydenorUnitSystem();
            ShowFriendsOnly = data.ShowFriendsOnly;
            // UserEntry becomes null when the contract has none, replacing the empty default entry
            // of GlobalChallengeLeaderboardData, so readers must null-check it.
            Data = new GlobalChallengeLeaderboardData
            {
                Entries = data.Entries.ConvertAll(e => GlobalChallengeConverter.ConvertToModel(e)),
                UserEntry = data.UserEntry == null ? null : GlobalChallengeConverter.ConvertToModel(data.UserEntry),
            };
        }

        public GlobalChallengeLeaderboardData Data { get; }

        public bool ShowFriendsOnly { get; }

        public UnitSystem UnitSystem { get; }
    }
}
