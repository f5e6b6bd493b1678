// Stand-in for UnityEngine.TooltipAttribute (the engine): a hint shown for a field in the editor's
// inspector; the player draws no inspector, so it only carries its text.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}
