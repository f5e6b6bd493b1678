namespace Sydenor.UI.Common.Views
{
    /// <summary>
    /// Marks a view whose height is not to be counted when a container measures its content.
    /// </summary>
    public interface IIgnoreDynamicHeight
    {
    }
}
