// Stand-in for UnityEngine.UIElements.PanelSettings (the engine's UI Toolkit): the settings of a panel (scaling, sorting order,
// target texture); each instance owns one panel, which its UI documents join.
using System;

namespace UnityEngine.UIElements
{
    public class PanelSettings : ScriptableObject
    {
        private Panel m_Panel;
        private PanelSettings m_PanelOwner;

        public ThemeStyleSheet themeStyleSheet { get; set; }

        public RenderTexture targetTexture { get; set; }

        public PanelScaleMode scaleMode { get; set; } = PanelScaleMode.ConstantPhysicalSize;

        public float scale { get; set; } = 1f;

        public float referenceDpi { get; set; } = 96f;

        public float fallbackDpi { get; set; } = 96f;

        public Vector2Int referenceResolution { get; set; } = new Vector2Int(1200, 800);

        public PanelScreenMatchMode screenMatchMode { get; set; } = PanelScreenMatchMode.MatchWidthOrHeight;

        public float match { get; set; }

        public float sortingOrder { get; set; }

        public int targetDisplay { get; set; }

        public bool clearColor { get; set; }

        public Color colorClearValue { get; set; } = Color.clear;

        // The panel of these settings (a copy made by Instantiate gets its own).
        internal Panel panel
        {
            get
            {
                if (m_Panel == null || m_PanelOwner != this)
                {
                    m_Panel = new Panel(this);
                    m_PanelOwner = this;
                }
                return m_Panel;
            }
        }

        // How many screen pixels a panel unit takes, for a screen of the given size.
        internal float ResolveScale(Vector2 screenSize)
        {
            float resolved;
            switch (scaleMode)
            {
                case PanelScaleMode.ConstantPhysicalSize:
                    float dpi = Screen.dpi > 0f ? Screen.dpi : fallbackDpi;
                    resolved = referenceDpi > 0f ? dpi / referenceDpi : 1f;
                    break;
                case PanelScaleMode.ScaleWithScreenSize:
                    if (referenceResolution.x <= 0 || referenceResolution.y <= 0)
                    {
                        resolved = 1f;
                        break;
                    }
                    float w = screenSize.x / referenceResolution.x, h = screenSize.y / referenceResolution.y;
                    switch (screenMatchMode)
                    {
                        case PanelScreenMatchMode.ShrinkToFit:
                            resolved = Math.Min(w, h);
                            break;
                        case PanelScreenMatchMode.ExpandToFit:
                            resolved = Math.Max(w, h);
                            break;
                        default:
                            float logW = (float)Math.Log(w, 2), logH = (float)Math.Log(h, 2);
                            resolved = (float)Math.Pow(2, logW + (logH - logW) * Mathf.Clamp01(match));
                            break;
                    }
                    break;
                default:
                    resolved = 1f;
                    break;
            }
            resolved *= scale;
            return resolved > 0f && !float.IsNaN(resolved) ? resolved : 1f;
        }
    }
}
