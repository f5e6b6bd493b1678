/*
 * Draws an on/off switch: a UIView that hosts a Unity Toggle, with a round handle that slides
 * between the two ends and colours chosen by state. The animate flag decides how a change is
 * shown. The IsOn setter clears it so the change applies at once, SetOnAnimated sets it, and the
 * Toggle listener passes it to UpdateHandle and then resets it to true, so changes coming from the
 * Toggle itself animate. The colour setters apply the new colour right away.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.Logging;
using PeldaRia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common {
    public class UISwitch : UIView {
        /// <summary>
        /// Read and then reset to true by the Toggle listener after each change.
        /// </summary>
        private bool animate = true;
        private float animationDuration = 0.05f;

        private Color onBackgroundColor = Consts.Colors.Design3.Toggle.BackgroundOn;
        private Color offBackgroundColor = Consts.Colors.Design3.Toggle.BackgroundOff;
        private Color onHandleColor = Consts.Colors.Design3.Toggle.HandleOn;
        private Color offHandleColor = Consts.Colors.Design3.Toggle.HandleOff;

        private float handleInset = 2;
        public float HandleInset {
            get => handleInset;
            set {
                handleInset = value;
                // Only moves the handle; its size is set once in Initialize from the inset in
                // effect then.
                UpdateHandle();
            }
        }

        const float DefaultWidth = 60f;
        const float DefaultHeight = 30f;

        public UIView Handle { get; private set; }
        public Toggle ToggleComponent { get; private set; }

        public bool IsOn {
            get => ToggleComponent.isOn;
            set {
                // Clears animate so the listener snaps the handle instead of tweening it.
                animate = false;
                ToggleComponent.isOn = value;
            }
        }

        public Color OnBackgroundColor {
            get => onBackgroundColor;
            set {
                onBackgroundColor = value;
                // Stops any running colour tween so it cannot overwrite the colour set next.
                StopAnimation("BackgroundColor");
                BackgroundColor = IsOn ? onBackgroundColor : offBackgroundColor;
            }
        }

        public Color OffBackgroundColor {
            get => offBackgroundColor;
            set {
                offBackgroundColor = value;
                StopAnimation("BackgroundColor");
                BackgroundColor = IsOn ? onBackgroundColor : offBackgroundColor;
            }
        }
        public Color OnHandleColor {
            get => onHandleColor;
            set {
                onHandleColor = value;
                // Handle colour is never tweened by UpdateHandle, so no animation needs stopping
                // here.
                Handle.BackgroundColor = IsOn ? onHandleColor : offHandleColor;
            }
        }

        public Color OffHandleColor {
            get => offHandleColor;
            set {
                offHandleColor = value;
                Handle.BackgroundColor = IsOn ? onHandleColor : offHandleColor;
            }
        }

        public void SetOnAnimated(bool on) {
            animate = true;
            ToggleComponent.isOn = on;
        }

        public Toggle.ToggleEvent OnValueChanged {
            get => ToggleComponent.onValueChanged;
            set => ToggleComponent.onValueChanged = value;
        }

        protected override void Initialize() {
            base.Initialize();
            
            #region Handle
            Handle = Create<UIView>(transform, "Handle");
            Handle.BackgroundColor = onHandleColor;
            // The handle ignores raycasts so pointer input reaches the switch view that hosts the
            // Toggle.
            Handle.RaycastTarget = false;
            #endregion
            
            ToggleComponent = AddComponent<Toggle>();
            ToggleComponent.onValueChanged.AddListener((value) =>
            {
                UpdateHandle(animate);
                animate = true;
            });

            Size = new Vector2(DefaultWidth, DefaultHeight);
            // The handle is a square with side height minus both insets: 30 - 2*2 = 26.
            Handle.Size = Vector2.one * (DefaultHeight - HandleInset * 2);
            
            SetCornerRadius(float.MaxValue);
            Handle.SetCornerRadius(float.MaxValue);
            UpdateHandle();
        }

        protected void UpdateHandle(bool animated = false) {
            // Example: width 60, handle 26 and inset 2 put the handle at x = 32 when on and x = 2
            // when off, with y = 2.
            Vector2 targetPosition = new Vector2(IsOn ? Width - Handle.Width - HandleInset : HandleInset, HandleInset);
            Color targetBackgroundColor = IsOn ? OnBackgroundColor : OffBackgroundColor;
            Handle.BackgroundColor = IsOn ? onHandleColor : offHandleColor;
            
            if (animated) {
                Handle.SetPositionAnimated(targetPosition, animationDuration);
                SetBackgroundColorAnimated(targetBackgroundColor, animationDuration);
            } else {
                // The instant path stops tweens first so a running one cannot move the handle or
                // recolour the background afterwards.
                Handle.StopPositionAnimation();
                StopAllAnimations();
                Handle.Position = targetPosition;
                BackgroundColor = targetBackgroundColor;
            }
        }
    }

}
