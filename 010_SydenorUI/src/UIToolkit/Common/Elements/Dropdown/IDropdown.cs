/*
 * A UI Toolkit dropdown exposing its element, navigation and analytics name, with close actions,
 * placement refresh and rescan.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dropdown
{
    public interface IDropdown
    {
        string AnalyticsName { get; }
        VisualElement Element { get; }
        UitkNavigation Navigation { get; }
        Action OnCloseAction { get; set; }
        Action CloseDropdown { get; set; }
        void RefreshPlacement();
        void ReScan();
    }
}
