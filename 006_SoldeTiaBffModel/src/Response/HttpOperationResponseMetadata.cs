using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// What the HTTP reply said about its body: the entity tag, when it was last modified and its
    /// size. LastModified and ContentSize stay null for a reply without a body.
    /// </summary>
    public class HttpOperationResponseMetadata
    {
        public string ETag { get; set; }

        public DateTimeOffset? LastModified { get; set; }

        public long? ContentSize { get; set; }
    }
}
