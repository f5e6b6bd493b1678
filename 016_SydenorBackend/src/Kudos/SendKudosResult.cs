/*
 * Outcomes of sending kudos; Success is zero, the default value.
 */
namespace Sydenor.Backend.Kudos
{
    public enum SendKudosResult
    {
        Success,
        Cooldown,
        NotAllowed,
        Error
    }
}
