/*
 * Read-only HTTP settings: debug and request-logging flags, plus app name, version and language.
 */
namespace Sydenor.Http
{
    public interface IHttpConfig
    {
        bool DebugHttp { get; }
        bool LogHttpRequests { get; }

        string AppName { get; }
        string AppVersion { get; }
        string Lang { get; }
    }
}
