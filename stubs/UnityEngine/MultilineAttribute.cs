// Stand-in for UnityEngine.MultilineAttribute (the engine): asks the editor's inspector for a multi-line
// text box; the player draws no inspector.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class MultilineAttribute : Attribute
    {
    }
}
