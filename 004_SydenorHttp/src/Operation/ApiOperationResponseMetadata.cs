/*
 * Carries response metadata: entity tag, last-modified time and content size, each possibly unset.
 */
using System;

namespace Sydenor.Http.Operation
{
    public class ApiOperationResponseMetadata
    {
        public string ETag { get; set; }
        public DateTimeOffset? LastModified { get; set; }
        public long? ContentSize { get; set; }
    }
}
