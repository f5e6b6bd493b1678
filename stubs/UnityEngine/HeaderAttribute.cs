// Stand-in for UnityEngine.HeaderAttribute (the engine): a heading shown above a field in the editor's
// inspector; the player draws no inspector, so it only carries its text.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}
