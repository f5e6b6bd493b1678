/*
 * Wraps Unity's asynchronous asset bundle loading in Tasks, so callers can await loading a bundle
 * from a file and then loading all of its assets.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace PeldaRia.AR.Utils {
    public static class AssetBundleUtils {
        public static async Task<AssetBundle> LoadAssetBundleAsync(string filePath) {
            var request = AssetBundle.LoadFromFileAsync(filePath);
            await ToTask(request);
            return request.assetBundle;
        }

        public static async Task<Object[]> LoadAllAssetsAsync(AssetBundle bundle) {
            var request = bundle.LoadAllAssetsAsync();
            await ToTask(request);
            return request.allAssets;
        }

        /// <summary>
        /// Completes the task from the operation's completed event. Its result is always true, and
        /// only the completion matters to callers.
        /// </summary>
        private static Task ToTask(AsyncOperation operation) {
            var tcs = new TaskCompletionSource<bool>();
            operation.completed += _ => tcs.SetResult(true);
            return tcs.Task;
        }
    }
}
