/*
 * Contract exposing a single user agent string.
 */
namespace Sydenor.Http
{
    public interface IUserAgentProvider
    {
        string UserAgent { get; }
    }
}
