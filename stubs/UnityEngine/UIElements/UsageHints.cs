// Stand-in for UnityEngine.UIElements.UsageHints (the engine's UI Toolkit): hints on how an element changes (nothing is drawn, so they are only kept).
using System;

namespace UnityEngine.UIElements
{
    [Flags]
    public enum UsageHints
    {
        None = 0,
        DynamicTransform = 1,
        GroupTransform = 2,
        MaskContainer = 4,
        DynamicColor = 8,
        DynamicPostProcessing = 16
    }
}
