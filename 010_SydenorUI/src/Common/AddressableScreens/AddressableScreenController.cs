/*
 * Fetches the content container for its screen's current address from the content provider. It
 * raises ContainersLoaded after a first load and ContainersRefreshed after an update. Loads are
 * started fire-and-forget. A ContainerUpdatedMessage matching the screen's address goes through
 * the screen's IAddressableScreen.RequestContainerUpdate and back into this controller as a
 * cache-skipping update. It also sets the crash handler screen name and sends screen view
 * analytics from the screen's data.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Analytics;
using Sydenor.Backend.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common.Screens;
using PeldaRia.Utils.Logging;
using PeldaRia.Utils.Threading;
using UnityEngine.Events;

namespace Sydenor.UI.Common.AddressableScreens
{
    public class AddressableScreenController : AppScreenController, IHandle<ContainerUpdatedMessage>
    {
        private AddressableScreen screen;
        private IContentProvider contentProvider;

        public UnityEvent<IContentContainer> ContainersLoaded = new UnityEvent<IContentContainer>();
        public UnityEvent<IContentContainer> ContainersRefreshed = new UnityEvent<IContentContainer>();

        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<AddressableScreen>();
            contentProvider = IoC.Get<IContentProvider>();
        }


        private void OnContainersChanged(IContentContainer container, bool refresh)
        {
            // Loads finish asynchronously, so the object can be destroyed before the result
            // arrives. The result is then dropped.
            if (IsDestroyed) return;

            if (refresh)
                ContainersRefreshed.Invoke(container);
            else
                ContainersLoaded.Invoke(container);
        }

        public void RequestContainerUpdate()
        {
            // An update omits the cache and carries no cancellation token.
            LoadDataAsync(true, true).AsyncCall();
        }

        public void LoadData(CancellationToken ct = default)
        {
            LoadDataAsync(false, false, ct).AsyncCall();
        }

        private async Task LoadDataAsync(bool onRefresh, bool skipCache = false, CancellationToken ct = default)
        {
            IContentContainer container = null;
            try
            {
                // screen.Address is read when the load starts, so the request uses the address
                // current at that moment.
                container = await contentProvider.GetContentContainerAsync(screen.Address.WithCacheOmit(skipCache), cancellationToken: ct);
            }
            catch (ContentProviderException e)
            {
                // A provider error is only logged. The null container still goes on, so listeners
                // receive null.
                log.Error(e);
            }
            catch (OperationCanceledException)
            {
                // Cancellation comes from an address change, so the stale load raises no event at
                // all.
                return;
            }

            OnContainersChanged(container, onRefresh);
        }

        public void OnAddressChanged()
        {
            // Only the active, top-most screen renames the crash handler.
            if (isActiveAndEnabled && screen.IsOnTop)
            {
                SetCrashHandlerScreenName();
            }
        }

        protected override void SendScreenViewAnalytics()
        {
            // AnalyticPath is the data SetAddress built from the address. It is null before the
            // first SetAddress.
            uiAnalyticsManager.SendScreenView(screen.AnalyticPath);
        }

        private void SetCrashHandlerScreenName()
        {
            if (screen.Address == null)
                return;

            SetCrashHandlerScreenName($"{screen.Address}");
        }

        void IHandle<ContainerUpdatedMessage>.Handle(ContainerUpdatedMessage message)
        {
            #pragma warning disable CS0612
            // Messages for other addresses are ignored. The comparer leaves out its common
            // excluded parameters, so addresses that differ only in those still match.
            if (!ContentContainerAddress.CommonExcludedParametersComparer.Equals(message.Address, screen.Address)) return;
            #pragma warning restore CS0612

            if (log.IsDebugEnabled && AppConfig.Debug.DebugContentProviders)
            {
                log.Debug("Updating {What} of address {Addr}", GetType().Name, screen.Address);
            }

            (screen as IAddressableScreen)?.RequestContainerUpdate();
        }
    }
}
