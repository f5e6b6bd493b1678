/*
 * Asynchronous initialization that returns success as a bool, and exposes the asset bundle URL.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Avatar
{
    public interface IUserAvatarInitializer
    {
	    Task<bool> Init(CancellationToken ct);
	    
	    string AssetBundleUrl { get; }
    }
}
