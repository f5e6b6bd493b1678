/*
 * Carries a single integer rate for a route.
 */
namespace SoldeTia.Bff.Model.Requests;

public class RateRouteRequestBody
{
  public int Rate { get; set; }
}
