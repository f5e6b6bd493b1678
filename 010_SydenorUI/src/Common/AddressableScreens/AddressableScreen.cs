/*
 * Base for screens whose content comes from a screen address. SetAddress stores the address and
 * replaces the cancellation source. It then asks its AddressableScreenController component to
 * fetch the container. The controller reports back through two UnityEvents: a first load goes to
 * Set, which shows the error view or calls Populate, and an update goes straight to Refresh.
 * Subclasses choose through ShouldLoadContainers whether a load starts on address change.
 */
using System;
using System.Threading;
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.Analytics;
using PeldaRia.Utils.Logging;

namespace Sydenor.UI.Common.AddressableScreens
{
    public abstract class AddressableScreen : BaseScreen, IAddressableScreen, IScaling<DashboardScaling>
    {
        private AddressableScreenController controller;
        /// <summary>
        /// Replaced on each address change. Its token goes to every load, so a load for an earlier
        /// address is cancelled and never reaches Set.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        private IAddressableViewAnalyticsData analyticsData;
        private IViewAnalyticDataFactory viewAnalyticDataFactory;

        public virtual IScreenAddress Address { get; private set; }

        public override IAddressableViewAnalyticsData AnalyticPath => analyticsData;

        protected override void Awake()
        {
            base.Awake();
            controller = AddComponent<AddressableScreenController>();
            controller.ContainersLoaded.AddListener(Set);
            controller.ContainersRefreshed.AddListener(Refresh);
            viewAnalyticDataFactory = IoC.Get<IViewAnalyticDataFactory>();
        }

        public virtual void SetAddress(IScreenAddress address)
        {
            // An address equal to the current one changes nothing: no reload and no analytics
            // reset.
            if (address.Equals(Address))
            {
                return;
            }
            // Cancelling makes a pending load for the old address end in
            // OperationCanceledException. The controller catches that and raises no event.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
            cancellationTokenSource = new CancellationTokenSource();

            ShowErrorView(false);
            // Address must be set before the controller is told and before loading, because both
            // read screen.Address.
            Address = address;
            name = address.ScreenType.ToString();

            analyticsData = viewAnalyticDataFactory.ScreenAnalyticsData(address);
            controller.OnAddressChanged();
            OnAddressChanged();

            if (ShouldLoadContainers())
            {
                controller.LoadData(cancellationTokenSource.Token);
            }
        }

        protected abstract bool ShouldLoadContainers();

        protected virtual void OnAddressChanged() { }

        /// <summary>
        /// Loads with the screen's cancellation token, so a later address change cancels
        /// this load.
        /// </summary>
        protected void ReloadContainers()
        {
            controller.LoadData(cancellationTokenSource.Token);
        }

        private void Set(IContentContainer container)
        {
            // A null container also fails this pattern and shows the error view. The controller
            // passes null on when the content provider threw. Refresh gets no such check.
            if (container is not ICompositeContentContainer compositeContainer)
            {
                ShowErrorView(true);
                return;
            }

            if (compositeContainer.IsFaulted)
            {
                ShowErrorView(true);
                return;
            }

            Populate(container);
        }

        protected abstract void Populate(IContentContainer container);

        protected abstract void Refresh(IContentContainer container);

        protected abstract void ShowErrorView(bool show);

        /// <summary>
        /// Goes to the controller's update path, which skips the cache and takes no token, so a
        /// later SetAddress does not cancel it.
        /// </summary>
        void IAddressableScreen.RequestContainerUpdate()
        {
            controller.RequestContainerUpdate();
        }
    }
}
