/*
 * Ties a screen to an address and loads its content through an added AddressableScreenController.
 * SetAddress swaps in a fresh cancellation token, resets the error view and analytics data,
 * notifies the controller and then the subclass, and starts a load if the subclass allows it.
 * Loaded containers come back through Set, which chooses between Populate and the error view;
 * refreshed containers go straight to Refresh. Later loads reuse the current token, so a new
 * address cancels any load still running.
 */
using System;
using System.Threading;
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.Analytics;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sydenor.UI.Common.Content.Screens
{
    public abstract class AddressableScreen : Sydenor.UI.Common.Screens.BaseScreen, IAddressableScreen, IScaling<DashboardScaling>
    {
        #region component
        private AddressableScreenController controller;
        #endregion

        #region dependencies

        private IViewAnalyticDataFactory viewAnalyticDataFactory;
        #endregion

        #region state

        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        
        public virtual IScreenAddress Address { get; private set; }

        private IAddressableViewAnalyticsData analyticsData;
        public override IAddressableViewAnalyticsData AnalyticPath => analyticsData;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            // The controller is created here, so every later call into it depends on Awake having
            // run first.
            controller = AddComponent<AddressableScreenController>();
            controller.ContainersLoaded.AddListener(Set);
            controller.ContainersRefreshed.AddListener(Refresh);

            viewAnalyticDataFactory = IoC.Get<IViewAnalyticDataFactory>();
        }

        public virtual void SetAddress(IScreenAddress address)
        {
            // Setting the same address again keeps the current load and content as they are.
            if (address.Equals(Address))
            {
                return;
            }
            
            // The old token is cancelled before a new source replaces it, so a load for the
            // previous address cannot deliver its result to this screen.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
            cancellationTokenSource = new CancellationTokenSource();

            ShowErrorView(false);
            Address = address;

            // The GameObject is renamed after the screen type, which makes each screen show up by
            // type in the hierarchy.
            name = address.ScreenType.ToString();
            analyticsData = viewAnalyticDataFactory.ScreenAnalyticsData(address);

            // The controller is notified before the subclass hook, so the controller's state
            // already matches the new address when OnAddressChanged runs.
            controller.OnAddressChanged();
            OnAddressChanged();
            
            if (ShouldLoadContainers())
            {
                controller.LoadData(cancellationTokenSource.Token);
            }
        }

        protected abstract Boolean ShouldLoadContainers();
        
        protected virtual void OnAddressChanged()
        {
            
        }
        
        protected abstract void Populate(IContentContainer container);

        protected abstract void Refresh(IContentContainer container);

        protected void ReloadContainers()
        {
            // Reloads with the address token, so changing the address cancels this load.
            controller.LoadData(cancellationTokenSource.Token);
        }
        
        /// <summary>
        /// Handles the controller's ContainersLoaded event. A null container, a faulted composite
        /// or a container that is not composite each shows the error view, and only a non-faulted
        /// composite is passed to Populate.
        /// </summary>
        private void Set(IContentContainer container)
        {
            switch (container)
            {
                case null:
                  ShowErrorView(true);
                  return;
                case ICompositeContentContainer { IsFaulted: false } comp:
                  Populate(container);
                  break;
                default:
                  ShowErrorView(true);
                  break;
            }
        }
        
        protected abstract void ShowErrorView(Boolean show);

        void IAddressableScreen.RequestContainerUpdate()
        {
            controller.RequestContainerUpdate();
        }
    }
}
