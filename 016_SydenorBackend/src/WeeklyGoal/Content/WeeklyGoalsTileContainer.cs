/*
 * Tile container for the weekly goals view model, carrying a UseDetailTileView flag that defaults
 * to false.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.WeeklyGoal.Model;

namespace Sydenor.Backend.WeeklyGoal.Content
{
	public class WeeklyGoalsTileContainer : TileContainer<WeeklyGoalsViewModel>
	{
		public bool UseDetailTileView { get; }
		public WeeklyGoalsTileContainer(IAddressable address, WeeklyGoalsViewModel vm, bool useDetailTileView = false) : base(address,  vm)
		{
			UseDetailTileView = useDetailTileView;
		}
	}
}
