/*
 * Read-only view model for the challenge buttons, built from a content contract object. The
 * constructor copies each field, renaming IsJoined to Joined, and converts the unit system to the
 * backend's own enum through ToSydenorUnitSystem. It implements IContentData, so it can be handled
 * as content data.
 */
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using PeldaRia.Utils.Units;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.User.Util;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeButtonsViewModel : IContentData
    {
        public bool Joined { get; }
        public bool IsCompleted { get; }
        public string StageBadgeUrl { get; }
        public double MetersPerTierToQualify { get; }
        public string WebUrl { get; }
        public double CurrentStageUserContributedMeters { get; }
        public UnitSystem UnitSystem { get; }
        
        public GlobalChallengeButtonsViewModel(GlobalChallengeButtonsViewModelContractData data)
        {
            Joined = data.IsJoined;
            IsCompleted = data.IsCompleted;
            StageBadgeUrl = data.StageBadgeUrl;
            MetersPerTierToQualify = data.MetersPerTierToQualify;
            CurrentStageUserContributedMeters = data.CurrentStageUserContributedMeters;
            WebUrl = data.WebUrl;
            // The contract unit system is converted; every other value is copied unchanged.
            UnitSystem = data.UnitSystem.ToSydenorUnitSystem();
        }
    }
}
