// Stand-in for UnityEngine.HideFlags (the engine): editor visibility and save flags of an object.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61
    }
}
