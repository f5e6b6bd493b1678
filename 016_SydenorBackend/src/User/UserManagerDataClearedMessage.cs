/*
 * Marker message with no data, announcing that user manager data was cleared.
 */
namespace Sydenor.Backend.User
{
    public class UserManagerDataClearedMessage
    {
    }
}
