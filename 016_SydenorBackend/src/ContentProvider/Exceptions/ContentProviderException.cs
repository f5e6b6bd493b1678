/*
 * Exceptions raised by content providers: the abstract base records which provider failed, and
 * FailedToLoadContentException also records the address whose content could not be loaded.
 */
using SoldeTia.Bff.Model.Content;
using System;

namespace Sydenor.Backend.ContentProvider.Exceptions
{
    public abstract class ContentProviderException : Exception
    {
        public IContentProvider TargetProvider { get; }
        
        /// <summary>
        /// Message and inner exception are optional and are passed straight to Exception.
        /// </summary>
        protected ContentProviderException(IContentProvider targetProvider, string message = null, Exception innerException = null)
            : base(message, innerException)
        {
            TargetProvider = targetProvider;
        }
    }

    public class FailedToLoadContentException : ContentProviderException
    {
        public IAddressable TargetAddress { get; }
        
        public FailedToLoadContentException(IContentProvider provider, IAddressable address, string message, Exception innerException=null) 
            : base(provider, message, innerException)
        {
            TargetAddress = address;
        }
    }
}
