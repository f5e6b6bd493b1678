// Stand-in for UnityEngine.AddComponentMenu (the engine): the editor menu path under which a
// component is offered. There is no editor here, so the path goes unused.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
