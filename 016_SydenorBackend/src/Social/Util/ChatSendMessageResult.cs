namespace Sydenor.Backend.Social.Util;

/// <summary>
/// CooldownError means the message was refused because messages were sent too quickly.
/// </summary>
public enum ChatSendMessageResult
{
    Success,
    ConnectionError,
    CooldownError,

    // Another name of ConnectionError (same value), as the app's code names it: the hub did not
    // take the message.
    Error = ConnectionError
}
