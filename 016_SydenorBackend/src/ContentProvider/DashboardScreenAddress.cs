/*
 * Dashboard screen address that records the active tab both as a property and as the "active-tab"
 * parameter.
 */
using JetBrains.Annotations;

namespace Sydenor.Backend.ContentProvider
{
    public class DashboardScreenAddress : BaseScreenAddress
    {
        /// <summary>
        /// Shared instance built with empty parameters, so ActiveTab keeps its default value and
        /// the address differs from any tab-specific one.
        /// </summary>
        public static readonly DashboardScreenAddress Any = new DashboardScreenAddress();

        public DashboardScreenTab ActiveTab { get; }

        public DashboardScreenAddress(DashboardScreenTab activeTab)
            : base(ScreenType.DashboardScreen, AddressParameters.Builder().Add("active-tab", activeTab).Build())
        {
            ActiveTab = activeTab;
        }

        [UsedImplicitly]
        private DashboardScreenAddress() : base(ScreenType.DashboardScreen, AddressParameters.Empty)
        {

        }
    }
}
