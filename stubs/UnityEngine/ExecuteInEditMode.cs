// Stand-in for UnityEngine.ExecuteInEditMode (the engine): lets a script run in the editor. There
// is no editor here; the player runs every script alike.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
