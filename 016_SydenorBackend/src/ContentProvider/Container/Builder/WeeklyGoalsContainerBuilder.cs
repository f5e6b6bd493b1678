/*
 * Turns a weekly-goals content container into a UI container. Only tile-view data is handled: it
 * becomes a WeeklyGoalsTileContainer, and the tile's UseDetailTileView flag is passed through.
 * Header, table or any other data throws ArgumentOutOfRangeException naming the data type, or
 * "null".
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.WeeklyGoals;
using Sydenor.Backend.WeeklyGoal.Content;
using Sydenor.Backend.WeeklyGoal.Model;
using System;

namespace Sydenor.Backend.ContentProvider.Container.Builder
{
  public class WeeklyGoalsContainerBuilder : IContainerBuilder
  {
    public bool CanBuild(ContentEntityType entityType)
    {
      return entityType == ContentEntityType.WeeklyGoals;
    }

    public IContentContainer Build(ContentDataContainerContractData dataContainer)
    {
      // The address is extracted once and shared by the container and its view model.
      var containerAddress = ContentContainerExtension.ExtractAddress(dataContainer);

      switch (dataContainer.Data)
      {
        case WeeklyGoalsOverviewTileViewModelContractData weeklyGoalsTileViewData:
          return new WeeklyGoalsTileContainer(
            containerAddress,
            new WeeklyGoalsViewModel(weeklyGoalsTileViewData, containerAddress),
            weeklyGoalsTileViewData.UseDetailTileView
          );

        default:
          throw new ArgumentOutOfRangeException("Unknown container data: " + (dataContainer?.Data?.GetType().FullName ?? "null"));
      }
    }
  }
}
