/*
 * The alias members share values with the four base styles, so Primary equals Default and
 * Secondary equals Cancel, and they cannot be told apart.
 */
using PeldaRia.Analytics;
using PeldaRia.UI.Events;
using PeldaRia.Utils;

namespace PeldaRia.UI.Dialogs
{
    public enum DialogActionStyle
    {
        Default,
        Cancel,
        Destructive,
        Tertiary,
        // Other names of the styles above.
        Accent = Default,
        Primary = Default,
        Cancellation = Cancel,
        Secondary = Cancel
    }

}
