/*
 * Turns a SimpleButton into a countdown that clicks itself when time runs out. A nested view draws
 * a radially filled background and the remaining whole seconds. It subtracts Time.deltaTime each
 * frame unless paused. On reaching zero it fires Ding, which runs CustomAction if set or otherwise
 * invokes the button's onClick. SetTimedClick, Paused and Color go through the view, which exists
 * only after Awake.
 */
using System;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Colors = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.Common.Buttons
{
    [RequireComponent(typeof (SimpleButton))]
    public class SimpleButtonCountDown : SimpleButtonExtension
    {
        public Action CustomAction { get; set; }

        #region View

        private class CountdownView : UIView
        {
            private const string CountdownBackground = "Images/Backgrounds/countdown_background_white";
            private UILabel countdownLabel;
            private UIImage countdownBackground;

            private TimeSpan timeout;
            private TimeSpan remaining;

            public bool Paused;

            public Color Color
            {
                get => countdownLabel.Color;
                set
                {
                    countdownLabel.Color = value;
                    countdownBackground.Color = value;
                } 
            }

            protected override void Initialize()
            {
                base.Initialize();
                // Uses the view's height at initialization; a radius of half the height rounds the
                // shape into a circle or pill.
                SetCornerRadius(Height / 2f);
                countdownBackground = UIRect.Create<UIImage>(transform, "countdownBackground");
                countdownBackground.Sprite = Resources.Load<Sprite>(CountdownBackground);
                countdownBackground.ImageType = Image.Type.Filled;
                countdownBackground.FillMethod = Image.FillMethod.Radial360;
                countdownBackground.ImageComponent.fillOrigin = (int)Image.Origin360.Top;
                // The fill is anchored at the top and runs counter-clockwise, shrinking as the
                // ratio drops.
                countdownBackground.ImageComponent.fillClockwise = false;
                
                countdownLabel = LabelFactory.Design3.Create(transform, "countdownLabel", LabelStyles.Text28Bold, Colors.Design3.Text.Default, "-");
            }

            protected override void LayoutChildren()
            {
                base.LayoutChildren();

                countdownBackground.Size = Size;
                countdownBackground.Position = Vector2.zero;
                
                countdownLabel.TrimWidth();
                countdownLabel.Center = Size / 2;
            }

            public void UpdateLabel(float fillRatio, string text)
            {
                countdownBackground.FillAmount = fillRatio;
                countdownLabel.Text = text;
                NeedsLayoutChildren = true;
            }
            
            public void SetTimedClick(TimeSpan time)
            {
                timeout = time;
                remaining = time;
                // Seconds are rounded up, so a 2.1 second timeout first shows "3".
                UpdateLabel(1, Mathf.CeilToInt((float) timeout.TotalSeconds).ToString());
            }
            
            public Action Ding;
            
            protected override void Update()
            {
                base.Update();
                
                // Zero remaining means idle, both before SetTimedClick and after Ding. Ding
                // therefore fires once per SetTimedClick, and a zero timeout never reaches the
                // division below.
                if(remaining.TotalMilliseconds <= 0)
                    return;

                if (Paused)
                {
                    return;
                }

                remaining -= TimeSpan.FromSeconds(Time.deltaTime);
                
                if(remaining.TotalMilliseconds <= 0)
                {
                    // Clamping to zero makes the final frame show an empty fill and the label "0".
                    remaining = new TimeSpan(0);
                    Ding?.Invoke();
                }

                // For example, a 10 second timeout with 2.5 seconds left gives ratio 0.25 and
                // label "3".
                var ratio = (float)(remaining.TotalMilliseconds / timeout.TotalMilliseconds);
                var countdownText =  Mathf.CeilToInt((float) remaining.TotalSeconds).ToString();
                
                UpdateLabel(ratio, countdownText);
            }
        }

        #endregion

        private CountdownView view;
        
        public void SetTimedClick(TimeSpan time)
        {
            view.SetTimedClick(time);
        }

        public bool Paused
        {
            get => view.Paused;
            set => view.Paused = value;
        }

        public Color Color
        {
            get => view.Color;
            set => view.Color = value;
        }

        protected override void Awake()
        {
            base.Awake();
            // The button image is given this sprite and forced active, because the countdown view
            // is centred on it during layout.
            SimpleButton.Image.Sprite = Resources.Load<Sprite>("Images/Design3/void");
            SimpleButton.Image.Active = true;

            view = UIRect.Create<CountdownView>(transform, "countdownView");
            view.Ding = OnDing;
            SimpleButton.HoverColors(false)?.RefreshColors();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Fixed 54 by 54 size, independent of the button's own size.
            view.Size = new Vector2(54, 54);
            view.Center = SimpleButton.Image.Center;
        }

        private void OnDing()
        {
            if (CustomAction != null)
            {
                CustomAction();
            }
            else
                SimpleButton.ButtonComponent.onClick.Invoke();

        }
        
    }
}
