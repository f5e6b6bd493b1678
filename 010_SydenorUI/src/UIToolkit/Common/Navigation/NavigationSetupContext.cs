/*
 * Wraps three caller-supplied callbacks behind INavigationSetup so navigation setup code can
 * register handled elements, per-direction targets and a default target. Each member forwards to
 * its matching delegate. Once Dispose clears all three, any further call throws
 * NavigationAccessException, so the context only works while its creator keeps it live.
 */
using System;
using static Sydenor.UI.UIToolkit.Common.Navigation.UitkNavigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Navigation
{
    public class NavigationSetupContext : INavigationSetup, IDisposable
    {
        private Action<VisualElement> handleAction;
        private Action<VisualElement, NavigationMoveEvent.Direction, NavTarget> setAction;
        private Action<NavTarget> defaultAction;
        
        /// <summary>
        /// Any callback may be null. The matching member then throws on first use rather than here.
        /// </summary>
        public NavigationSetupContext(
            Action<VisualElement> handleElement, 
            Action<VisualElement, NavigationMoveEvent.Direction, NavTarget> setTarget,
            Action<NavTarget> setDefault)
        {
            handleAction = handleElement;
            setAction = setTarget;
            defaultAction = setDefault;
        }

        public NavTarget Default
        {
            set
            {
                if (defaultAction == null)
                {
                    throw new NavigationAccessException();
                }
                
                defaultAction.Invoke(value);
            }
        }

        /// <summary>
        /// Clearing the delegates drops the link to the owner's state, so a context kept past its
        /// setup phase can no longer change navigation.
        /// </summary>
        public void Dispose()
        {
            handleAction = null;
            setAction = null;
            defaultAction = null;
        }

        public void HandleElement(VisualElement element)
        {
            if (handleAction == null)
            {
                throw new NavigationAccessException();
            }
            
            handleAction.Invoke(element);
        }

        public void SetNavInstruction(VisualElement element, NavigationMoveEvent.Direction direction, NavTarget instruction)
        {
            if (setAction == null)
            {
                throw new NavigationAccessException();
            }
            
            setAction.Invoke(element, direction, instruction);
        }
    }
}
