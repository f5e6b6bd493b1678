/*
 * Carries the message text whose previews are resolved.
 */
namespace SoldeTia.Bff.Model.Requests;

public class ResolvePreviewsRequestBody
{
  public string Message { get; set; }
}
