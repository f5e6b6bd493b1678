using System.Threading.Tasks;
using UnityEngine;

namespace Sydenor.UI.Utils
{
    /// <summary>
    /// Awaitable forms of the engine's resource calls.
    /// </summary>
    public static class ResourcesUtils
    {
        /// <summary>
        /// Completes once the engine has unloaded the assets that nothing references.
        /// </summary>
        public static Task UnloadUnusedAssetsAsync()
        {
            var done = new TaskCompletionSource<bool>();
            Resources.UnloadUnusedAssets().completed += _ => done.TrySetResult(true);
            return done.Task;
        }
    }
}
