/*
 * Gives a read-only list of club chat message view models for display.
 */
using System.Collections.Generic;
using Sydenor.Backend.Social.Club.Chat;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public interface IClubChatMessage
    {
        IReadOnlyList<ClubChatMessageViewModel> MessageData { get; }
    }
}
