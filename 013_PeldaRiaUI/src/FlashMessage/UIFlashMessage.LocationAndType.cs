/*
 * FlashMessagesController uses Location to pick the edge a message slides from; Type lists the
 * message kinds.
 */
using PeldaRia.UI.Animations;
using TMPro;
using UnityEngine;

namespace PeldaRia.UI.FlashMessage
{
    public enum FlashMessageLocation
    {
        Bottom,
        Top
    }

    public enum FlashMessageType
    {
        Info,
        Warning,
        Error
    }
}
