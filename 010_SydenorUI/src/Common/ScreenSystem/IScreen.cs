using UnityEngine;

namespace Sydenor.UI.Common.ScreenSystem
{
    public interface IScreen
    {
        /// <summary>
        /// Lower-case names match Unity's Object and Component members, so MonoBehaviours implement
        /// them without extra code.
        /// </summary>
        string name { get; set; }

        Transform transform { get; }

        GameObject gameObject { get; }

        bool Active { get; set; }
        
        bool KeepActive { get; set; }

        bool IsOverlayScreen { get; set; }

        /// <summary>
        /// Can be used to override the <see cref="Canvas"/> <see cref="Canvas.sortingOrder"/>, which defines whether a screen will be displayed above another.
        /// </summary>
        int? SortingOverride => null;

        /// <summary>
        /// Closes as soon as another screen is pushed over it.
        /// </summary>
        bool CloseWhenCovered => false;

        /// <summary>
        /// Stays when the screens above another one are popped; only popping it itself or removing
        /// it takes it off the stack.
        /// </summary>
        bool NeverPop => false;
    }
}
