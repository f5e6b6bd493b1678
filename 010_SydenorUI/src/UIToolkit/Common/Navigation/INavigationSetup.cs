/*
 * Disposable setup for UI Toolkit navigation: a default target, element registration, and
 * per-direction navigation instructions for each element.
 */
using System;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Navigation
{
    public interface INavigationSetup : IDisposable
    {
        UitkNavigation.NavTarget Default { set; }
        void HandleElement(VisualElement element);
        void SetNavInstruction(VisualElement element, NavigationMoveEvent.Direction direction, UitkNavigation.NavTarget instruction);
    }
}
