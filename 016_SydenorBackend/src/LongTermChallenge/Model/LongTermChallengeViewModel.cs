/*
 * Tile view model built from contract data: the challenge is converted to the model, the unit
 * system is mapped, and the analytics source depends on whether an address is given.
 */
using SoldeTia.Bff.Model.Content.Response.LongTermChallenge;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.User.Util;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.LongTermChallenge.Model
{
    public class LongTermChallengeViewModel : BaseTileViewModel
    {
        public override ITileAnalyticsData Analytics { get; }
        public LongTermChallengeData Data { get; }
        public UnitSystem UnitSystem { get; }
        public bool HasYearlySubscription { get; }
        
        public LongTermChallengeViewModel(LongTermChallengeViewModelContractData data, IAddressable address = null )
            : base(data.Context, data.OnClickAction)
        {
            Data = LongTermChallengeConverter.ConvertToModel(data.Data);            
            UnitSystem = data.UnitSystem.ToSydenorUnitSystem();
            HasYearlySubscription = data.HasYearlySubscription;
            // Without an address, analytics use the "long-term-challenge" tile type and the
            // challenge Id from the contract; with one, they come from the address.
            Analytics = (address == null ? new TileAnalyticsData("long-term-challenge", data.Data.Id)
                : new AddressableTileAnalyticsData(address));
        }
    }
}
