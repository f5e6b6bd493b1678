/*
 * Draws a 64×64 status badge: an icon centred over a small pill-shaped bar at the bottom, whose
 * colours and visibility follow a three-state device status. Initialize builds the bar and icon,
 * then applies the default Disconnected status. Assigning a new DeviceStatus applies the colours
 * again. Connecting turns on blinking, which fades the bar's alpha back and forth through chained
 * animations until the status leaves Connecting.
 */
using System;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.StatusBar
{
    public class StatusIndicatorView : UIRect
    {
        // half of blinking period time in seconds
        private const float BLinkingHalfInterval = 0.6f;

        private readonly Vector2 defaultSize = new Vector2(64, 64);
        private readonly Vector2 iconSize = new Vector2(32, 32);

        private UIView indicator;
        private UIImage icon;

        private bool blinkingEnabled = false;
        private IndicatorViewStatus deviceStatus = IndicatorViewStatus.Disconnected;

        /// <summary>
        /// The setter acts only on a real change. Setting true twice does not start a second
        /// animation chain, and switching to false runs DoBlinking once to restore full alpha.
        /// </summary>
        private bool Blinking
        {
            get => blinkingEnabled;
            set
            {
                if (blinkingEnabled == value) return;
                blinkingEnabled = value;
                DoBlinking();
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            Size = defaultSize;
            indicator = CreateIndicator();

            icon = Create<UIImage>(transform);
            icon.name = "icon";
            icon.PreserveAspect = true;
            icon.Size = iconSize;
            // Applies the initial Disconnected state, so the bar starts hidden and the icon
            // inactive before any status is assigned.
            OnStatusChanged();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // For the 64×64 default, the icon centre is (32,32), and the 8×4 bar sits flush with
            // the bottom edge at CenterX 32.
            icon.Center = Size * 0.5f;
            indicator.Bottom = Height;
            indicator.CenterX = Width / 2f;
        }

        /// <summary>
        /// Loads the sprite from Resources by path. A size of 24 makes the icon 24×24; without a
        /// size, the icon keeps its current size. Either way, layout is flagged to run again.
        /// </summary>
        public void Set(string imgPath, int? size = null)
        {
            icon.Sprite = Resources.Load<Sprite>(imgPath);
            if (size.HasValue)
                icon.Size = new Vector2(size.Value, size.Value);
            NeedsLayoutChildren = true;
        }

        public IndicatorViewStatus DeviceStatus
        {
            get => deviceStatus;
            set
            {
                if (deviceStatus != value)
                {
                    deviceStatus = value;
                    OnStatusChanged();
                }
            }
        }

        private void OnStatusChanged()
        {
            switch (deviceStatus)
            {
                // Connecting keeps the grey icon colours but shows the bar and starts it blinking.
                case IndicatorViewStatus.Connecting:
                    icon.Color = Colors.Design3.Icon.Inactive;
                    indicator.BackgroundColor = Colors.Design3.Icon.Inactive;
                    Blinking = true;
                    indicator.Active = true;
                    break;

                case IndicatorViewStatus.Connected:
                    icon.Color = Colors.Design3.Icon.Active;
                    indicator.BackgroundColor = Colors.Design3.NonContextual.Eucalyptus.Default;
                    indicator.Active = true;
                    Blinking = false;
                    break;

                case IndicatorViewStatus.Disconnected:
                    icon.Color = Colors.Design3.Icon.Inactive;
                    indicator.BackgroundColor = Colors.Design3.Icon.Inactive;
                    indicator.Active = false;
                    Blinking = false;
                    break;

                // Any value outside the three handled states throws, including one set during
                // Initialize.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        private UIView CreateIndicator()
        {
            UIView view = Create<UIView>(transform, "indicator");
            view.BackgroundColor = Colors.Design3.NonContextual.Eucalyptus.Default;
            view.BorderWidth = 0;
            view.Size = new Vector2(8, 4);
            // The largest possible radius rounds the 8×4 bar into a pill shape.
            view.SetCornerRadius(float.MaxValue);
            return view;
        }

        /// <summary>
        /// Each call fades alpha to the opposite end over 0.6 s and passes itself as the completion
        /// callback, so one full blink lasts 1.2 s. An alpha above 0.01 counts as visible and fades
        /// to 0; otherwise it fades to 1. Once Blinking is false, the next call just sets alpha to
        /// 1 and the chain ends.
        /// </summary>
        private void DoBlinking()
        {
            if (Blinking)
                indicator.SetAlphaAnimated(indicator.Alpha > 0.01f ? 0 : 1, BLinkingHalfInterval, DoBlinking);
            else
                indicator.Alpha = 1;
        }
    }
}
