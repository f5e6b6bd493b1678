namespace Sydenor.Backend.ContentProvider.Container
{
    /// <summary>
    /// A content container that holds data of its own, rather than further containers.
    /// </summary>
    public interface IDataContentContainer : IContentContainer
    {
    }
}
