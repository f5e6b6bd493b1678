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
    }
}
