using System;

namespace Sydenor.Http.Operation
{
    /// <summary>
    /// Cache validators and size read from a response; every field is optional.
    /// </summary>
    public class ApiOperationResponseMetadata
    {
        public string ETag { get; set; }
        public DateTimeOffset? LastModified { get; set; }
        public long? ContentSize { get; set; }
    }
}
