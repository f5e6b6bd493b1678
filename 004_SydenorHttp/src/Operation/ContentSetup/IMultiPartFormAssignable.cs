/*
 * Contract for one multipart form part: its field name, file name and content.
 */
using System.Net.Http;

namespace Sydenor.Http.Operation.ContentSetup
{
    public interface IMultiPartFormAssignable
    {
        string Name { get; }

        string FileName { get; }

        HttpContent GetContent();
    }
}
