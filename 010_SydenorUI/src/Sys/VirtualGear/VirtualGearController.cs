using UnityEngine;

namespace Sydenor.UI.Sys.VirtualGear
{
    /// <summary>
    /// Marks the object under the UI controller that holds the virtual gear state; the UI
    /// controller creates that object under this name.
    /// </summary>
    public class VirtualGearController : MonoBehaviour
    {
    }
}
