namespace Sydenor.Backend.Social.Util;

/// <summary>
/// CooldownError means the message was refused because messages were sent too quickly.
/// </summary>
public enum ChatSendMessageResult
{
    Success,
    ConnectionError,
    CooldownError
}
