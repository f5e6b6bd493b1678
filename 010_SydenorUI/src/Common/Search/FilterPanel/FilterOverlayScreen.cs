/*
 * Hosts a filter side panel of type TPanel as an overlay screen that can be closed with Escape.
 * Awake fetches the analytics factory, which SetAddress needs later. Initialize creates the panel
 * and wires its submit and navigation callbacks back to the screen. Submitting raises
 * FilterSubmitted and then closes the overlay. Analytics data stays null until SetAddress is
 * called.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using PeldaRia.Analytics;
using PeldaRia.UI;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Views;
using UnityEngine;

namespace Sydenor.UI.Common.Search.FilterPanel
{
    public abstract class FilterOverlayScreen<TPanel> : OverlayScreenWithNavigation, IAddressableScreen, IScaling<DashboardScaling>
        where TPanel : FilterPanelView
    {
        private OverlayScreenController controller;

        private IViewAnalyticDataFactory viewAnalyticDataFactory;

        private IAddressableViewAnalyticsData analyticsData;

        /// <summary>
        /// Created in Initialize, so it is null before then.
        /// </summary>
        protected TPanel filtersPanelView;

        /// <summary>
        /// Raised just before the overlay closes on submit.
        /// </summary>
        public Action FilterSubmitted;

        public IScreenAddress Address { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            controller = AddComponent<OverlayScreenController>();
            viewAnalyticDataFactory = IoC.Get<IViewAnalyticDataFactory>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            BackgroundColor = Colors.Design3.Background.Overlay;
            CloseOnEscape = true;

            filtersPanelView = Create<TPanel>(transform, nameof(filtersPanelView));
            filtersPanelView.NeedsUpdateNavigation = () => NeedsUpdateNavigation = true;
            filtersPanelView.FilterSubmitted = OnSubmit;
        }

        protected override void Start()
        {
            base.Start();
            filtersPanelView.SetTitle(Backend.Translation.I18n.Get("SearchFilterPanelTitle"));
            filtersPanelView.OnClose(Close);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Caps the panel width at 1280 and aligns its right edge with the screen. On wider
            // screens it appears as a right-side drawer; on narrower ones it fills the full width.
            filtersPanelView.Size = new(Mathf.Min(1280, Width), Height);
            filtersPanelView.Right = Width;
        }

        public override IAddressableViewAnalyticsData AnalyticPath => analyticsData;

        private void OnSubmit()
        {
            // Listeners run while the overlay is still open, because Close follows.
            FilterSubmitted?.Invoke();
            Close();
        }

        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            // Depends on viewAnalyticDataFactory, so this must not run before Awake.
            analyticsData = viewAnalyticDataFactory.ScreenAnalyticsData(Address);

            controller.OnAddressChanged();
            NeedsLayoutChildren = true;
        }

        protected override void InnerNavigation(UINavigation navigation)
        {
            filtersPanelView.UpdateNavigation(navigation);
        }

        /// <summary>
        /// Left empty; the container needs no update from this screen.
        /// </summary>
        void IAddressableScreen.RequestContainerUpdate()
        {
        }
    }
}
