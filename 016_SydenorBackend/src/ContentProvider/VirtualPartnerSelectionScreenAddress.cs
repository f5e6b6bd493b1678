/*
 * Addresses the virtual partner selection screen for a route. The int id is kept as a property and
 * as the route-id parameter.
 */
namespace Sydenor.Backend.ContentProvider
{
  public class VirtualPartnerSelectionScreenAddress: BaseScreenAddress
  {
    public const string RouteIdParamName = "route-id";

    public int RouteId { get; }

    public VirtualPartnerSelectionScreenAddress(int routeId): base(
      ScreenType.VirtualPartnerSelectionScreen,
      AddressParameters.Builder().Add(RouteIdParamName, routeId).Build()
    )
    {
      RouteId = routeId;
    }
  }
}
