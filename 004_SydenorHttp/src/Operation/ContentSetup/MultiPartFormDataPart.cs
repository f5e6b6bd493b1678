/*
 * Base for one named multipart form part holding typed data: subclasses turn Content into HTTP
 * content in GetContent, and FileName stays null unless given.
 */
using System.Net.Http;

namespace Sydenor.Http.Operation.ContentSetup
{
    public abstract class MultiPartFormDataPart<TData> : IMultiPartFormAssignable
    {
        public abstract HttpContent GetContent();
        
        public string Name { get; }
        public string FileName { get; }
        protected TData Content { get; }

        protected MultiPartFormDataPart(string name, TData content, string fileName = null)
        {
            Name = name;
            FileName = fileName;

            Content = content;
        }
    }
}
