/*
 * Addresses the swim-lane detail screen for one lane id, kept as a property and as the swimlane-id
 * parameter. The two-argument constructor lets a caller supply a builder that already holds other
 * parameters. Any has empty parameters and a null id.
 */
namespace Sydenor.Backend.ContentProvider
{
  public class SwimLaneDetailScreenAddress : BaseScreenAddress
  {
    public const string SwimLaneIdParamName = "swimlane-id";
    public string SwimLaneId { get; }

    public static readonly SwimLaneDetailScreenAddress Any = new SwimLaneDetailScreenAddress();

    private SwimLaneDetailScreenAddress() : base(ScreenType.SwimLaneDetailScreen, AddressParameters.Empty)
    {
    }

    public SwimLaneDetailScreenAddress(
      string swimLaneId
    ) : this(swimLaneId, AddressParameters.Builder())
    {
    }

    public SwimLaneDetailScreenAddress(
      string swimLaneId,
      AddressParameters.AddressParametersBuilder parametersBuilder
    ) : base(
      ScreenType.SwimLaneDetailScreen,
      parametersBuilder.Add(SwimLaneIdParamName, swimLaneId).Build()
    )
    {
      SwimLaneId = swimLaneId;
    }


  }
}
