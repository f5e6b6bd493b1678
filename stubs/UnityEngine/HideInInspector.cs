// Stand-in for UnityEngine.HideInInspector (the engine): keeps a field out of the editor's inspector;
// the player draws no inspector.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }
}
