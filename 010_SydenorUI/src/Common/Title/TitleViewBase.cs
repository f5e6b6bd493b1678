/*
 * Provides a screen title bar with an icon-and-text label, a close button and a horizontal row for
 * extra content on the left. Initialize creates these children and sets the bar height from
 * GetHeight. LayoutChildren widens the bar to the enclosing BaseScreen when there is one, then
 * positions the three parts. A click on the close button calls whatever CloseButtonAction holds at
 * that moment.
 */
using System;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Screens;
using PeldaRia.Common;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Title
{
    public class TitleViewBase : UIRect
    {
        protected UIImageLabel titleLabel;
        private UIRect leftSideContent;
        /// <summary>
        /// 75 on mobile platforms and 100 elsewhere; subclasses can override it, and both
        /// Initialize and LayoutChildren read it.
        /// </summary>
        public virtual int GetHeight() => Platform.IsMobile ? 75 : 100;
        public UIButton CloseButton { get; protected set; }
        public Action CloseButtonAction { get; set; }
        public HorizontalLayoutGroup LeftSideLayout { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();

            this.titleLabel = ImageLabelFactory.Create(this.transform, 36, FontTypeFace.Proportional);
            this.titleLabel.name = "titleLabel";
            this.titleLabel.Label.Color = Colors.White;
            this.titleLabel.RaycastTarget = false;

            this.CloseButton = ButtonFactory.Create(this.transform);
            this.CloseButton.name = "CloseButton";
            this.CloseButton.Size = new Vector2(48, 48);
            this.CloseButton.Image.Size = new Vector2(25,25);
            this.CloseButton.Icon = Resources.Load<Sprite>("Images/Design3/icon-no");
            this.CloseButton.BackgroundColor = Colors.Clear;
            // Reads CloseButtonAction at click time, so it can be assigned or replaced after
            // Initialize; when it is null, the click does nothing.
            this.CloseButton.OnClick.AddListener(() => this.CloseButtonAction?.Invoke());
            
            this.leftSideContent = UIRect.Create<UIRect>(this.transform, "leftSideContent");
            // Children keep their own sizes; the group only lines them up with 10 units between
            // them.
            this.LeftSideLayout = this.leftSideContent.AddComponent<HorizontalLayoutGroup>();
            this.LeftSideLayout.childControlHeight = false;
            this.LeftSideLayout.childControlWidth = false;
            this.LeftSideLayout.childForceExpandHeight = false;
            this.LeftSideLayout.childForceExpandWidth = false;
            this.LeftSideLayout.spacing = 10;

            this.Height = this.GetHeight();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            var baseScreen = this.GetComponentInParent<BaseScreen>();
            if (baseScreen)
            {
                this.Width = baseScreen.Width;
            }
            
            this.titleLabel.Width = this.Width;
            this.titleLabel.Height = this.GetHeight();
            // Caps the label width so 230 units of the bar stay free, and lets the text shrink to
            // fit; on a 1000-wide bar the label gets at most 770.
            if (this.titleLabel.Label.Width > Width - 230)
            {
                this.titleLabel.Label.Width = Width - 230;
                this.titleLabel.Label.EnableAutoSizing = true; //Need to auto size text when too long.
            }

            this.titleLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, 0f, 0f, 0f);

            this.CloseButton.Layout(1f, 0f, 1f, 0f, 0f, 24f, 30f, 0f);

            this.leftSideContent.Layout(0f, 0f, 0f, 0f, 30f, 24f, 0f, 0f);
        }

        /// <summary>
        /// Sets the text and trims the label to measure it, then pads the measured size by 10
        /// horizontally and 3 vertically.
        /// </summary>
        public void SetTitle(string title)
        {
            this.titleLabel.Text = title;
            this.titleLabel.Size = new Vector2(this.Width, this.GetHeight());
            this.titleLabel.Label.TrimSize();
            Vector2 trimmedSize = this.titleLabel.Label.Size;
            trimmedSize.x += 10f;
            trimmedSize.y += 3f;
            this.titleLabel.Label.Size = trimmedSize;
        }

        public void SetTitleIcon(Sprite icon, Vector2 iconSize)
        {
            this.titleLabel.Image.Sprite = icon;
            this.titleLabel.Image.Size = iconSize;
        }

        /// <summary>
        /// Reparents the content into the left row, where the horizontal layout group arranges it.
        /// </summary>
        public void AddLeftSideContent(UIRect content)
        {
            content.Parent = this.leftSideContent.transform;
        }
    }
}
