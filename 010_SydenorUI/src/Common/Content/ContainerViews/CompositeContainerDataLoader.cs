using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.LoadMore;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Common.Content.ContainerViews
{
   /// <summary>
   /// Load the <see cref="ICompositeContentContainer"/> and handles loading more data.
   /// </summary>
   public class CompositeContainerDataLoader : MonoBehaviourWithLog
   {
      private readonly IContentProvider contentProvider = IoC.Get<IContentProvider>();

      private Task<LoadResult> currentLoadingTask;
      private CancellationTokenSource cts;

      private bool contentChangedFlag;
         
      public Action OnError;

      public Action<ICompositeContentContainer, bool> OnLoaded;

      public ICompositeContentContainer Container { get; private set; }
      public IAddressable Address { get; private set; }

      public DataLoadState State { get; private set; }

      private void OnEnable()
      {
         // If the data of this loader was reloaded while inactive, reload it now.
         if (contentChangedFlag)
         {
            contentChangedFlag = false;
            HandleContentChanged();
         }
      }

      private void Update()
      {
         // Error and Empty are terminal until the next Init or reload; with no task there is
         // nothing to poll, so a finished task is picked up here on the main thread.
         if (State == DataLoadState.Error || State == DataLoadState.Empty || currentLoadingTask == null) return;

         if (currentLoadingTask.IsCompleted)
         {
            if (currentLoadingTask.IsCompletedSuccessfully)
            {
               LoadResult result = currentLoadingTask.Result;
               bool loadedMore = false;

               // A result with a Container is a full load and replaces the current one; only
               // AdditionalData means a page was appended to the existing Container.
               if (result.Container != null)
               {
                  Container = result.Container;
               }
               else if (result.AdditionalData != null)
               {
                  loadedMore = true;
                  Container.AddContainers(result.AdditionalData);
                  // Once disabled, CanLoadMore is false and LoadMore refuses further pages for
                  // this container.
                  if (result.StopLoadMore) Container.DisableLoadMore();
               }

               // The task is cleared before OnLoaded so a handler that starts a new load is not
               // overwritten afterwards.
               State = DataLoadState.Ready;
               currentLoadingTask = null;

               OnLoaded?.Invoke(Container, loadedMore);
            }
            else if (currentLoadingTask.IsFaulted)
            {
               // A ContentProviderException is preferred over other inner exceptions because its
               // message describes the failed address; otherwise the first inner exception is
               // logged.
               var ex = currentLoadingTask.Exception?.InnerExceptions.OfType<ContentProviderException>().FirstOrDefault()
                 ?? currentLoadingTask.Exception?.InnerExceptions.FirstOrDefault();
               OnErrorCallback("The data loading task failed!", ex);
            }
            else
            {
               // Reached for a cancelled task, which is neither successful nor faulted.
               OnErrorCallback("Unexpected state of the task, completed but not succeeded nor failed");
            }
         }
      }

      private void OnDestroy()
      {
         // Cancels any pending load so it does not complete against a destroyed component.
         AbortLoadingTask();
      }

      /// <summary>
      /// Re-loads the data for this container. Expects the container is already initialized.
      /// The reload will only happen, however, if this component is currently activated. Otherwise,
      /// it will wait for the next <see cref="OnEnable"/> and perform the reload then.
      /// </summary>
      /// <param name="address"></param>
      public void LazyReload(IAddressable address)
      {
         // A null address is ignored and leaves the previous Address and state untouched.
         if (address == null) return;

         Address = address;

         // If this component is not active, just turn on the flag to reload on enable.
         if (gameObject.activeInHierarchy)
         {
            HandleContentChanged();
         }
         else
         {
            // The flag is consumed in OnEnable, so several reloads while inactive collapse into
            // one.
            contentChangedFlag = true;
         }
      }

      /// <summary>
      /// This will make sure the container is loaded, for this we expect the caller keeps the client warm-cache.
      /// </summary>
      /// <param name="container">Container by default will be null or empty.
      /// If container is filled - this method will make sure it is loaded completely (e.g. use the container's info to load the rest of the data)
      /// </param>
      public void Init(ICompositeContentContainer container)
      {
         // Any in-flight load is cancelled first so its result cannot overwrite the new container.
         AbortLoadingTask();
         Container = container;
         if (container == null)
         {
            State = DataLoadState.Empty;
            return;
         }
         // Address is kept from the container so later reloads and load-more calls know what to
         // fetch.
         Address = container.Address;
         // If the container is already loaded from default list, just pass it through.
         if (container.ContainersSet)
         {
            State = DataLoadState.Ready;
            // OnLoaded fires synchronously here, before Init returns.
            OnLoaded?.Invoke(container, false);
         }
         else
         {
            // Otherwise load more.
            LoadCompositeContainer(Address);
         }
      }

      /// <summary>
      /// Starts a full load from an address alone; Container stays null until that load completes.
      /// </summary>
      public void Init(IAddressable address)
      {
         AbortLoadingTask();
         Container = null;
         if (address == null)
         {
            State = DataLoadState.Empty;
         }
         else
         {
            Address = address;
            State = DataLoadState.Loading;
            LoadCompositeContainer(address);
         }
      }

      public void LoadMore(ILoadMoreContext loadMoreContext)
      {
         // Load-more needs a finished first load, because the new page is appended to Container in
         // Update.
         if (Container == null || State != DataLoadState.Ready)
         {
            log.Error("The load more function is not possible before the first initial default load.");
            return;
         }
         if (!Container.CanLoadMore)
         {
            log.Error("The load more function is not possible for this container (anymore?).");
            return;
         }
         // Any running load is replaced; only one task is polled at a time.
         AbortLoadingTask();
         cts = new CancellationTokenSource();
         currentLoadingTask = LoadMoreAsync(loadMoreContext, cts.Token);
         State = DataLoadState.LoadingMore;
      }

      private async Task<LoadResult> LoadMoreAsync(ILoadMoreContext loadMoreContext, CancellationToken ct = default)
      {
         var loadedContainers = await contentProvider.LoadMoreAsync(Address, loadMoreContext, ct);
         // `this == null` uses Unity's overloaded equality and is true once the component has been
         // destroyed.
         if (ct.IsCancellationRequested || this == null)
         {
            // A default result has neither Container nor AdditionalData, so Update only marks the
            // state Ready.
            return default;
         }
         var result = new LoadResult
         {
            AdditionalData = loadedContainers?.ToList() ?? new List<IContentContainer>()
         };
         
         // Stop loading more with either no data or when the count of received data is less than the requested count.
         result.StopLoadMore = loadedContainers == null || (loadMoreContext is RangeLoadMoreContext rrctx && loadedContainers.Count < rrctx.Limit);
         return result;
      }

      private void LoadCompositeContainer(IAddressable address)
      {
         // A container already marked faulted is reported as an error at once, without another
         // request.
         if (Container != null && Container.IsFaulted)
         {
            OnErrorCallback("The data loading task failed!", Container.FaultException);
         }
         else
         {
            cts = new CancellationTokenSource();
            currentLoadingTask = LoadContentContainersAsync(address, cts.Token);
            State = DataLoadState.Loading;
         }
      }

      private async Task<LoadResult> LoadContentContainersAsync(IAddressable address, CancellationToken ct = default)
      {
         IContentContainer container = null;
         try
         {
            // ConfigureAwait(true) resumes on the captured context so the `this == null` check
            // runs on Unity's main thread.
            container = await contentProvider.GetContentContainerAsync(address, true, ct).ConfigureAwait(true);
         }
         catch (FailedToLoadContentException ex) when (ex.InnerException is OperationCanceledException)
         {
            //Ignoring failed download exceptions due to operation cancelled
         }
         
         if (ct.IsCancellationRequested || this == null)
         {
            return default;
         }

         // A non-composite or null container faults the task, which Update reports through
         // OnErrorCallback.
         if (!(container is ICompositeContentContainer ccont))
         {
            throw new ArgumentException($"The container has to be composite container! Addr: {address}");
         }

         if (ccont.IsFaulted)
         {
            throw new FailedToLoadContentException(contentProvider, address, $"The container has failed to force load! Addr: {address}");
         }

         return new LoadResult { Container = ccont };
      }

      private void HandleContentChanged()
      {
         AbortLoadingTask();
         LoadCompositeContainer(Address);
      }

      private void OnErrorCallback(string error, Exception ex = null)
      {
         if (ex != null)
         {
            // For provider exceptions the inner exception is logged, with the outer message as the
            // error text.
            if (ex is ContentProviderException cpex && ex.InnerException != null)
            {
               log.Warn(cpex.InnerException, "Container [{Name}] data load has failed! E: [{Err}]", gameObject.name, cpex.Message);
            }
            else
            {
               log.Warn(ex, "Container [{Name}] data load has failed! E: [{Err}]", gameObject.name, ex.Message);
            }
         }
         else
         {
            log.Warn("Container [{Name}] data load has failed! E: [{Err}], state {State}, {Address}", gameObject.name, error, State, Container?.Address);
         }

         // Setting Error stops Update from polling this task again until a new load starts.
         State = DataLoadState.Error;
         OnError?.Invoke();
      }

      private void AbortLoadingTask()
      {
         if (currentLoadingTask != null)
         {
            cts.Cancel();
            // Observes the abandoned task so a later fault is logged rather than left unobserved.
            currentLoadingTask.AsyncCall((ex, _) => log.Warn(ex, "The aborted task failed"));
            currentLoadingTask = null;
         }
      }

      private struct LoadResult
      {
         public ICompositeContentContainer Container { get; set; }
         public List<IContentContainer> AdditionalData { get; set; }
         public bool StopLoadMore { get; set; }
      }
   }
}
