// Stand-in for UnityEngine.InputSystem.Keyboard (the engine's input system package): a keyboard with
// its keys; current is the last keyboard added to InputSystem (none unless one is added).
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class Keyboard : InputDevice
    {
        /// <summary>
        /// Only these keys exist in this stub; Unity's Keyboard also has numpad keys and others not
        /// listed here.
        /// </summary>
        private static readonly string[] KeyNames =
        {
            "space", "enter", "tab", "backquote", "quote", "semicolon", "comma", "period", "slash", "backslash",
            "leftBracket", "rightBracket", "minus", "equals", "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l",
            "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z", "digit1", "digit2", "digit3", "digit4",
            "digit5", "digit6", "digit7", "digit8", "digit9", "digit0", "leftShift", "rightShift", "leftAlt", "rightAlt",
            "leftCtrl", "rightCtrl", "escape", "leftArrow", "rightArrow", "upArrow", "downArrow", "backspace",
            "pageDown", "pageUp", "home", "end", "insert", "delete", "f1", "f2", "f3", "f4", "f5", "f6", "f7", "f8",
            "f9", "f10", "f11", "f12"
        };

        private readonly List<KeyControl> keys = new List<KeyControl>();

        public Keyboard() : base("Keyboard")
        {
            foreach (var keyName in KeyNames)
                keys.Add(AddControl(new KeyControl(keyName)));
        }

        public static Keyboard current { get; internal set; }

        public ReadOnlyArray<KeyControl> allKeys => new ReadOnlyArray<KeyControl>(keys.ToArray());
    }
}
