/*
 * Garage content states: loading or showing categories or parts.
 */
namespace Sydenor.UI.UIToolkit.Garage
{
    public enum ContentViewState
    {
        LoadingCategories,
        ShowingCategories,
        LoadingParts,
        ShowingParts,
    }
}
