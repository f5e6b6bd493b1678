/*
 * Turns the JSON data of a weekly-goals content entity into the typed contract object for its
 * view: tile, header or table. CanParse tells the caller which entity type it handles. Parse
 * checks the entity type again, then picks the target type from the container type. It throws a
 * not-supported exception for any other entity or container.
 */
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.WeeklyGoals;
using Sydenor.Backend.ContentProvider.Exceptions;
using System.Text.Json;

namespace Sydenor.Backend.ContentProvider.Api.Parser
{
  public class WeeklyGoalsContentDataParser: IContentDataParser
  {
     public bool CanParse(ContentEntityType entityType) => entityType == ContentEntityType.WeeklyGoals;

    public object Parse(
      JsonElement dataJson, 
      ContentEntityType entityType, 
      ContentDataContainerType containerType, 
      JsonSerializerOptions options
    )
    {
      // This guards direct calls that skip CanParse, so a wrong entity type fails loudly instead
      // of being parsed as weekly goals.
      if (entityType != ContentEntityType.WeeklyGoals)
      {
        throw new ContentEntityTypeNotSupportedException(entityType.ToString());
      }

      return ParseWeeklyGoals(dataJson, containerType, options);
    }

    private object ParseWeeklyGoals(
      JsonElement dataJson, 
      ContentDataContainerType containerType, 
      JsonSerializerOptions options
    )
    {
      // Each case deserializes with the caller's options, so naming and converters are set there.
      // A new view type needs both a case here and a container type.
      switch (containerType)
      {
        case ContentDataContainerType.WeeklyGoals_TileView:
          return JsonSerializer.Deserialize<WeeklyGoalsOverviewTileViewModelContractData>(
            dataJson, 
            options
          );

        case ContentDataContainerType.WeeklyGoals_HeaderView:
          return JsonSerializer.Deserialize<WeeklyGoalsHeaderViewModelContractData>(
            dataJson,
            options
          );

        case ContentDataContainerType.WeeklyGoals_TableView:
          return JsonSerializer.Deserialize<WeeklyGoalsTableViewModelContractData>(
            dataJson,
            options
          );

        default: 
          throw new ContentDataContainerTypeNotSupportedException(containerType.ToString());
      }
    }
  }
}
