/*
 * Reloads one content container for a stored address and hands the result to the Reloaded
 * callback. Init sets the address; HandleContainerUpdateMessage starts a reload at once while the
 * object is active in the hierarchy, or else sets a flag that OnEnable turns into one reload
 * later. Each reload cancels and drops the previous task, so only the latest request can reach
 * Reloaded. Update checks the task every frame, invokes Reloaded for a non-null result or logs a
 * fault, then clears the task so each result is handled once.
 */
using NLog;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.Model;
using PeldaRia.UI.Controller;
using Unity.VisualScripting;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews
{
    public class SingleContainerLoader : MonoBehaviourWithLog
    {
        private readonly IContentProvider contentProvider = IoC.Get<IContentProvider>();
        /// <summary>
        /// The current load; Reload sets it, and Update, a newer Reload or OnDestroy clears it.
        /// </summary>
        private Task<IDataContentContainer<IContentData>> currentLoadingTask;
        private CancellationTokenSource cts;
        private IAddressable address;

        /// <summary>
        /// Invoked from Update, so it runs in the frame loop once the task is seen complete.
        /// </summary>
        public Action<IDataContentContainer<IContentData>> Reloaded;
        private bool contentChangedFlag;

        public void Init(IAddressable newAddress)
        {
            address = newAddress;
        }

        public void HandleContainerUpdateMessage(bool skipCache = false)
        {
            if (address == null)
            {
                // nothing to reload when no address set
                return;
            }

            // skipCache is applied to the stored address before the reload is started or deferred.
            address.WithCacheOmit(skipCache);

            // If the object is not active we do not call reload as it is unnecessary
            if (gameObject.activeInHierarchy)
            {
                Reload();
            }
            else
            {
                // Several messages while inactive still lead to just one reload.
                contentChangedFlag = true;
            }
        }

        private void OnEnable()
        {
            // In case the object was inactive during a call to HandleContainerUpdateMessage
            if (contentChangedFlag)
            {
                contentChangedFlag = false;
                Reload();
            }
        }

        private void OnDestroy()
        {
            if (currentLoadingTask != null)
            {
                cts.Cancel();
                currentLoadingTask.AsyncCall();
                currentLoadingTask = null;
            }
        }

        private void Reload()
        {
            if (currentLoadingTask != null)
            {
                // The old task is cancelled and dropped before a new token source is made, so a
                // late result from it is never delivered.
                cts.Cancel();
                currentLoadingTask.AsyncCall();
                currentLoadingTask = null;
            }

            cts = new CancellationTokenSource();
            currentLoadingTask = LoadContainersAsync(cts.Token);
        }

        /// <summary>
        /// Null means cancelled, destroyed during the await, or a container that is not a data
        /// container; Update ignores null results.
        /// </summary>
        private async Task<IDataContentContainer<IContentData>> LoadContainersAsync(CancellationToken ct = default(CancellationToken))
        {
            var baseContentContainer = await contentProvider.GetContentContainerAsync(address, true, ct);
            if (ct.IsCancellationRequested || this.IsDestroyed())
            {
                return null;
            }

            if (baseContentContainer is IDataContentContainer<IContentData> dataContainer)
            {
                return dataContainer;
            }

            return null;
        }

        private void Update()
        {
            if (currentLoadingTask == null)
            {
                return;
            }

            if (currentLoadingTask.IsCompleted)
            {
                if (currentLoadingTask.IsCompletedSuccessfully)
                {
                    if (currentLoadingTask.Result != null)
                    {
                        Reloaded?.Invoke(currentLoadingTask.Result);
                    }
                }
                else if (currentLoadingTask.IsFaulted)
                {
                    // A ContentProviderException among the inner exceptions is preferred for the
                    // log; otherwise the first inner exception is used.
                    var exception = currentLoadingTask.Exception?.InnerExceptions.OfType<ContentProviderException>().FirstOrDefault()
                                    ?? currentLoadingTask.Exception?.InnerExceptions.FirstOrDefault();

                    log.Error(exception, $"Failed to load single container [{gameObject.name}]\n{exception}");
                }
                else
                {
                    // Reached by a task that ended cancelled.
                    log.Warn("Failed to load single container, task is neither successful nor failed!");
                }

                // Clearing the task stops the next frames from handling the same result again.
                currentLoadingTask = null;
            }
        }
    }
}
