/*
 * Pairs a response value with the API operation metadata it came with.
 */
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Cache.Provider
{
    public class MetadataResponse<T>
    {
        public ApiOperationResponseMetadata Metadata { get; set; }

        public T Data { get; set; }
    }
}
