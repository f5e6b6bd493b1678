/*
 * Draws a 120 by 30 badge that shows the graphics quality level as "Q:" plus a string. Two
 * invisible halves serve as left and right buttons that tell short presses from long ones. It adds
 * a GraphicsQualityViewController in Awake. Callbacks set on the four properties are copied into
 * the nested CustomButton instances during Initialize.
 */
using System;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Sys.GraphicQuality;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
    public class GraphicsQualityView : UIView
    {
        public Action LeftButtonClicked { get; set; }
        public Action LeftButtonLongClicked { get; set; }
        public Action RightButtonClicked { get; set; }
        public Action RightButtonLongClicked { get; set; }

        GraphicsQualityViewController controller;
        UILabel label;

        CustomButton leftButton;
        CustomButton rightButton;

        protected override void Awake()
        {
            base.Awake();
            controller = AddComponent<GraphicsQualityViewController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            Size = new Vector2(120, 30);
            BackgroundColor = Colors.Black50;
            SetCornerRadius(12);
            
            label = Create<UILabel>(transform, "label");
            label.HorizontalAlignment = TMPro.HorizontalAlignmentOptions.Center;
            label.VerticalAlignment = TMPro.VerticalAlignmentOptions.Geometry;
            label.Color = Colors.White;
            label.FontSize = 25;
            label.FontSizeMin = 15;
            label.FontSizeMax = 25;
            label.Font = Fonts.GetFont((int)label.FontSize, FontTypeFace.Monospaced);
            label.EnableAutoSizing = true;
            label.EnableWordWrapping = false;
            label.OverflowMode = TMPro.TextOverflowModes.Overflow;

            leftButton = Create<CustomButton>(transform);
            leftButton.name = "leftButton";
            // The delegate is copied when Initialize runs, so assigning LeftButtonClicked or the
            // other three properties after that does not reach the buttons.
            leftButton.Clicked = LeftButtonClicked;
            leftButton.LongClicked = LeftButtonLongClicked;
            
            rightButton = Create<CustomButton>(transform);
            rightButton.name = "rightButton";
            rightButton.Clicked = RightButtonClicked;
            rightButton.LongClicked = RightButtonLongClicked;
        }

        public void SetLevel(string value)
        {
            // Prefixes the given text, so "High" shows as "Q:High".
            label.Text = "Q:" + value;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            label.Width = Width - 10;
            label.Height = Height;
            label.Center = Size / 2;
            
            // Each half is Width/2 wide and full height, laid over the label, so a press anywhere
            // on the badge lands on one of the two buttons.
            leftButton.Size = new Vector2(Width / 2, Height);
            leftButton.Left = 0;
            leftButton.CenterY = Height / 2;
            
            rightButton.Size = new Vector2(Width / 2, Height);
            rightButton.Right = Width;
            rightButton.CenterY = Height / 2;
        }

        
        /// <summary>
        /// Records when a press starts; a release decides between a short click and a long click,
        /// and leaving the area cancels the press.
        /// </summary>
        private class CustomButton : UIView, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
        {
            TimeSpan downTimestamp;

            public Action Clicked { get; set; }
            public Action LongClicked { get; set; }
            
            public void OnPointerDown(PointerEventData eventData)
            {
                // A default, zero value means no press is in progress.
                downTimestamp = global::PeldaRia.Utils.Clocks.Clock.Now;
            }
            
            public void OnPointerUp(PointerEventData eventData)
            {
                // A release with no recorded press, for example after the pointer left, fires
                // nothing.
                if (downTimestamp != default)
                {
                    // Held 0.4 s gives Clicked; held 1.2 s, or exactly 1 s, gives LongClicked.
                    if (global::PeldaRia.Utils.Clocks.Clock.SecondsSince(downTimestamp) < 1)
                    {
                        Clicked?.Invoke();
                    }
                    else
                    {
                        LongClicked?.Invoke();
                    }
                }
                
                // Resets the press so a later release without a new press is ignored.
                downTimestamp = default;
            }
            
            public void OnPointerExit(PointerEventData eventData)
            {
                // Dragging off the button cancels the press, so neither callback fires.
                downTimestamp = default;
            }
        }
    }
}
