using System.Threading.Tasks;

namespace Sydenor.Backend.Refreshing
{
    /// <summary>
    /// Represents object, which can be mannualy refreshed to get its latest version
    /// </summary>
    /// <example>
    /// Use main menu profile or not-yet-updated user statistics details
    /// </example>
    public interface IRefreshable
    {
        /// <summary>
        /// Fetches the latest state; callers await completion before reading it.
        /// </summary>
        Task RefreshAsync();
    }
}
