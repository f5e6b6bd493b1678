// Stand-in for UnityEngine.UI.CanvasScaler (the engine's UI module): how a canvas scales with the
// screen. Its settings are kept and scaleFactor follows them for the current screen size.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;

        public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        public float matchWidthOrHeight { get; set; }

        // The canvas scale for the current screen: 1 at constant pixel size; with screen-size
        // scaling, the ratio of screen to reference resolution as the match mode combines them.
        public float scaleFactor
        {
            get
            {
                if (uiScaleMode != ScaleMode.ScaleWithScreenSize)
                    return 1f;
                float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
                switch (screenMatchMode)
                {
                    case ScreenMatchMode.Expand:
                        return Math.Min(w, h);
                    case ScreenMatchMode.Shrink:
                        return Math.Max(w, h);
                    default:
                        // Blended in log space, as the engine does.
                        float log = (1f - matchWidthOrHeight) * (float)Math.Log(w, 2) + matchWidthOrHeight * (float)Math.Log(h, 2);
                        return (float)Math.Pow(2, log);
                }
            }
        }
    }
}
