/*
 * Two kinds of remote app action: a Button or an Info entry.
 */
namespace Sydenor.Backend.Sys
{
    public enum RemoteAppActionType
    {
        Button,
        Info
    }
}
