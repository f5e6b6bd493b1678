/*
 * Weekly goals view model built from BFF tile data. It converts each goal, leaving a null Goals
 * list null, wraps the reward, and picks analytics data by whether an address is given.
 */
using SoldeTia.Bff.Model.Content.Response.WeeklyGoals;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Goal.Model;

namespace Sydenor.Backend.WeeklyGoal.Model
{
	public class WeeklyGoalsViewModel : GoalsViewModel<WeeklyGoalData, AllGoalsRewardData>
	{
		private const string DefaultWeeklyGoalsTileId = "tile";

		public WeeklyGoalsViewModel(WeeklyGoalsOverviewTileViewModelContractData data, IAddressable address = null)
			: base(
				data.Goals?.ConvertAll(x => new WeeklyGoalData(x)), 
				new AllGoalsRewardData(data.Reward), 
				data.Reward?.IsClaimable ?? false,
				null)
		{
			if(data == null) 
				throw new System.ArgumentNullException(nameof(data));
			
			// Without an address, analytics use the fixed weekly-goals type and "tile" id; with
			// one, they come from the address.
			Analytics = address == null
				? new TileAnalyticsData("weekly-goals", DefaultWeeklyGoalsTileId)
				: new AddressableTileAnalyticsData(address);
		}

		public override bool RewardClaimable => Reward?.IsClaimable ?? false;
		public override ITileAnalyticsData Analytics { get; }
	}
}
