/*
 * Converts HTTP operation response metadata into the API metadata type, copying ETag, LastModified
 * and ContentSize one to one.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Http.RequestManager
{
  public static class ApiOperationResponseMetadataExtensions
  {
    public static ApiOperationResponseMetadata FromBffMetadata(this HttpOperationResponseMetadata metadata)
    {
      // A null source maps to null rather than to an empty object.
      if (metadata == null)
      {
        return null;
      }

      return new ApiOperationResponseMetadata()
      {
        ETag = metadata.ETag,
        LastModified = metadata.LastModified,
        ContentSize = metadata.ContentSize
      };
    }
  }
}
