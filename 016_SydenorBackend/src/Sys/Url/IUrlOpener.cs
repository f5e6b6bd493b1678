/*
 * Contract for opening a URL asynchronously. Callers await the returned Task.
 */
using System.Threading.Tasks;

namespace Sydenor.Backend.Sys.Url
{
    public interface IUrlOpener
    {
        Task OpenUrlAsync(string actionUrl);
    }
}
