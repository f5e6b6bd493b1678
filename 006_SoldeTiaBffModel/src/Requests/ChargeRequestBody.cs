namespace SoldeTia.Bff.Model.Requests;

/// <summary>
/// Request body for charging a resource.
/// </summary>
public class ChargeRequestBody
{
  /// <summary>
  /// Pairs the resource identifier with its type for a charge call.
  /// </summary>
  public string ResourceId { get; set; }
  public ChargeRequestResourceType ResourceType { get; set; }
}
