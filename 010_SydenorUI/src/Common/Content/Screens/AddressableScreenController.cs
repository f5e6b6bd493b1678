using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common.Screens;
using PeldaRia.Utils.Threading;
using UnityEngine.Events;

namespace Sydenor.UI.Common.Content.Screens
{
    /// <summary>
    /// Base class for "screens" whose content is specified by the screen's address.
    /// For screen content specified by ids, see <see cref="IdentifiableScreenController{WhatObject,WhatId}"/>
    /// </summary>
    public class AddressableScreenController : AppScreenController, IHandle<ContainerUpdatedMessage>
    {
        public UnityEvent<IContentContainer> ContainersLoaded = new UnityEvent<IContentContainer>();
        public UnityEvent<IContentContainer> ContainersRefreshed = new UnityEvent<IContentContainer>();
        
        AddressableScreen screen;
        IContentProvider contentProvider;

        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<AddressableScreen>();
            contentProvider = IoC.Get<IContentProvider>();
        }

        void OnContainersChanged(IContentContainer container, bool refresh)
        {
            // A container can arrive after the component is gone, since the load is awaited;
            // raising the events then would reach listeners on a destroyed object.
            if (IsDestroyed) return;
            if (refresh) 
            {
                ContainersRefreshed.Invoke(container);
            }
            else
            {
                ContainersLoaded.Invoke(container);
            }
        }
        
        /// <summary>
        /// Always reloads as a refresh and skips the cache, so listeners get ContainersRefreshed
        /// rather than ContainersLoaded.
        /// </summary>
        public void RequestContainerUpdate()
        {
            LoadDataAsync(true, true).AsyncCall();
        }

        /// <summary>
        /// Loads content for this screen if it's address was changed.
        /// ct must be cancelled when the content is no longer needed,
        /// such as when the screen is closed. Failing to do so will
        /// cause the content to be permanently stuck in memory.
        /// </summary>
        /// <param name="ct">Token to cancel the load process</param>
        public void LoadData(CancellationToken ct = default)
        {
            LoadDataAsync(false, false, ct).AsyncCall();
        }
        
        /// <summary>
        /// A provider failure is logged and still reported with a null container, so listeners must
        /// handle null; a cancelled load reports nothing at all.
        /// </summary>
        async Task LoadDataAsync(bool onRefresh, bool skipCache = false, CancellationToken ct = default)
        {
            IContentContainer container = null;
            try
            {
                // With skipCache true the address asks the provider to bypass its cache, which is
                // how a requested update gets fresh content.
                container =
                    await contentProvider.GetContentContainerAsync(screen.Address.WithCacheOmit(skipCache),
                        false, ct);
            }
            catch (ContentProviderException exc)
            {
                log.Error(exc);
            }
            catch (OperationCanceledException)
            {
                //silent
                return;
            }

            OnContainersChanged(container, onRefresh);
        }
        
        public void OnAddressChanged()
        {
            // Only the visible top screen may name itself to the crash handler, otherwise a screen
            // underneath would overwrite the name.
            if (isActiveAndEnabled && screen.IsOnTop)
            {
                SetCrashHandlerScreenName();
            }
        }

        protected override void SendScreenViewAnalytics()
        {
            uiAnalyticsManager.SendScreenView(screen.AnalyticPath);
        }

        void SetCrashHandlerScreenName()
        {
            if (screen.Address == null) return;
            SetCrashHandlerScreenName(screen.Address.ToString());
        }

        void IHandle<ContainerUpdatedMessage>.Handle(ContainerUpdatedMessage message)
        {
            // Messages for other addresses are ignored; the comparer leaves out the common
            // excluded parameters, so addresses that differ only in those still match.
            if(!ContentContainerAddress.CommonExcludedParametersComparer.Equals(message.Address, screen.Address))
                return;
            
            if (log.IsDebugEnabled && AppConfig.DebugLog.DebugContentProviders)
                log.Debug("Updating {What} of address {Addr}", GetType().Name, screen.Address);

            (screen as IAddressableScreen)?.RequestContainerUpdate();
        }
    }
}
