/*
 * Names the file a signed URL is requested for.
 */
namespace SoldeTia.Bff.Model.Requests;

public class PerformanceMeasurementSignedUrlRequestBody
{
  public string Filename { get; set; }
}
