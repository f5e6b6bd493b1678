/*
 * Out-of-range argument error for an unsupported content entity type; it keeps the type text for
 * callers and names contentEntityType as the parameter.
 */
using SoldeTia.Bff.Model.Content;
using System;

namespace Sydenor.Backend.ContentProvider.Exceptions
{
    public class ContentEntityTypeNotSupportedException : ArgumentOutOfRangeException
    {
        public string ContentEntityType { get; }
        
        public ContentEntityTypeNotSupportedException(string contentEntityType)
            : base($"Content entity type '{contentEntityType}' is not supported.", nameof(contentEntityType))
        {
            ContentEntityType = contentEntityType;
        }
    }
}
