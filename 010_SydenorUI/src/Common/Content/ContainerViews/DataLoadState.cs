/*
 * Five data-load states, separating an initial load from loading more.
 */
namespace Sydenor.UI.Common.Content.ContainerViews
{
    public enum DataLoadState
    {
        Empty,
        Error,
        Loading,
        LoadingMore,
        Ready
    }
}
