namespace Sydenor.Backend.ContentProvider.Model
{
    /// <summary>
    /// Marks the data a content container holds: tile view models and detail page models.
    /// </summary>
    public interface IContentData
    {
    }
}
