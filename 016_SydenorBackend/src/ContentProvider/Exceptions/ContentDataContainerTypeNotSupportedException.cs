/*
 * Error for an unsupported content data container type string, which is kept in a property; as an
 * ArgumentOutOfRangeException it is also caught by ArgumentException handlers.
 */
using System;

namespace Sydenor.Backend.ContentProvider.Exceptions
{
    public class ContentDataContainerTypeNotSupportedException : ArgumentOutOfRangeException
    {
        public string ContentDataContainerType { get; }

        public ContentDataContainerTypeNotSupportedException(string dataContainerType)
            : base("Content data container type '" + dataContainerType + "' is not supported.",
                nameof(dataContainerType))
        {
            ContentDataContainerType = dataContainerType;
        }
    }
}
