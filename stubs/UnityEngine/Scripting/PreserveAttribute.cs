// Stand-in for UnityEngine.Scripting.PreserveAttribute (the engine): marks code the linker keeps;
// nothing is stripped here.
using System;

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : Attribute
    {
    }
}
