/*
 * Shows a busy overlay that covers a target rect, with a rotating spinner, an optional label, a
 * percentage line and an optional cancel button. SetTarget attaches the overlay: a button target
 * gets the overlay as a sibling, any other target gets it as a child. LayoutChildren then copies
 * the target's size and picks a spinner sprite that fits. Show and Hide switch visibility and do
 * nothing once the view is destroyed. FixedUpdate turns the spinner only while the overlay is
 * visible.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.Logging;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Sydenor.UI.Common
{
    public class UIWaitingIndicatorView: UIView
    {
        /// <summary>
        /// Degrees added to the spinner's rotation on each FixedUpdate.
        /// </summary>
        private const float RotationSpeed = 5;

        private UIImage icon;
        private bool isStarted = false;
        private float rotationPhase;
        private Sprite iconSmall;
        private Sprite iconMedium;
        private Sprite iconLarge;

        private UIRect target;
        private UILabel label;
        private UILabel labelValue;
        public Buttons.SimpleButton CancelButton;
        private UnityAction cancelAction;

        public Color SpinnerColor {
            get => icon.Color;
            set => icon.Color = value;
        }

        private MouseOverPointer pointerComponent;

        protected override void Initialize()
        {
            base.Initialize();
            iconSmall = Resources.Load<Sprite>("Images/Design3/icon-waiting-spinner-small");
            iconMedium = Resources.Load<Sprite>("Images/Design3/icon-waiting-spinner-medium");
            iconLarge = Resources.Load<Sprite>("Images/Design3/icon-waiting-spinner-large");

            icon = Create<UIImage>(transform, "icon");
            icon.RectTransform.pivot = new Vector2(0.5f, 0.5f);
            
            // The overlay starts hidden until Show is called.
            Hidden = true;
            BackgroundColor = new Color(0.15f, 0.15f, 0.15f, 0.8f);
            label = LabelFactory.Create(transform, 16, Consts.FontTypeFace.Proportional);
            label.Font = Consts.Fonts.Design3.HeadingPro.DoubleBold600;
            label.Color = Consts.Colors.Design3.Text.Default;
            
            labelValue = LabelFactory.Create(transform, 20, Consts.FontTypeFace.Proportional);
            labelValue.Font = Consts.Fonts.Design3.HeadingPro.DoubleBold600;
            labelValue.Color = Consts.Colors.Design3.Text.Default;

            CancelButton = ButtonFactory.Design3.Create(transform, "CancelButton", ButtonStyles.Tertiary.Large, I18n.Get("CancelButton"));
            
            pointerComponent = AddComponent<MouseOverPointer>();
        }

        protected override void Start() {
            isStarted = true;
            if (!Hidden) {
                Show(cancelAction);
            }
        }

        private bool destroyed = false;
        /// <summary>
        /// Lets Show and Hide return early once the object is being destroyed.
        /// </summary>
        protected override void OnDestroy() => destroyed = true;


        protected virtual void FixedUpdate() {
            if (!Hidden) {
                rotationPhase += RotationSpeed;
                icon.RectTransform.rotation = Quaternion.Euler(0f, 0f, rotationPhase);
            }
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Needs SetTarget to have been called, since it reads target here.
            Size = target.Size;
            // A button target has the overlay as a sibling, so its position is copied. Otherwise
            // the overlay is a child placed at the default position by SetTarget.
            if (target is UIButton) {
                Position = target.Position;
            }
            // The corner radius is copied only when the target does not mask its children.
            if (target is UIView targetView && !targetView.MaskChildren) {
                CornerRadius = targetView.CornerRadius;
            }
            var minDim = Mathf.Min(Size.x, Size.y);
            // The spinner's sprite is chosen by the smaller side: if the large sprite were 64 px
            // wide, the smaller side would need to exceed 128 to use it.
            if (minDim > iconLarge.rect.width * 2) {
                icon.Sprite = iconLarge;
            } else if (minDim > iconMedium.rect.width * 2) {
                icon.Sprite = iconMedium;
            } else {
                icon.Sprite = iconSmall;
            }
            icon.Size = icon.Sprite.rect.size;
            icon.Center = Size / 2;

            if (!string.IsNullOrEmpty(label.Text)) {
                label.Width = Width;
                label.FontSize = 19;
                label.TrimSize();

                // The icon moves up by half a label height so the label and value lines fit below
                // it.
                icon.Top -= label.Height * 0.5f;

                label.CenterX = Width / 2;
                label.Top = icon.Bottom + label.Height * 0.5f;
                
                labelValue.Size = new Vector2(ParentSize.x, label.Height * 1.5f);
                labelValue.Layout(0.5f, 0f, 0.5f, 0f, 0f, 0f, 0f, 0f);
                labelValue.CenterX = Width/2;
                labelValue.Top = label.Bottom + 5;
                labelValue.TextComponent.alignment = TMPro.TextAlignmentOptions.Center;

            }

            CancelButton.SetPreferredWidth();
            
            CancelButton.CenterX = Width / 2;
            // The cancel button goes below the icon when there is no label, and below the
            // percentage line when there is one.
            CancelButton.Top = string.IsNullOrEmpty(label.Text) ? icon.Bottom + CancelButton.Height * 0.5f : labelValue.Bottom + 5;
        }

        public void SetTarget(UIRect target) {
            this.target = target;
            if (!Hidden) {
                Hide();
            }
            // A button target gets the overlay as a sibling rather than as a child.
            if (target is UIButton) {
                transform.SetParent(target.transform.parent);
            } else {
                transform.SetParent(target.transform);
            }
            Position = default;
        }

        public void SetLabel(string text, float value = 0f) {
            text = text.Trim();
            // Layout is requested only when the trimmed text actually changes.
            if (label.Text != text) {
                label.Text = text;
                NeedsLayoutChildren = true;
            }
            // The value is a fraction: 0.5 shows "50 %". Zero or a negative value clears the line.
            if (value > 0)
                labelValue.Text = (value * 100).ToString("0") + " %";
            else
                labelValue.Text = "";
        }

        public void Show(UnityAction cancelAction = null) {
            if (destroyed) {
                return;
            }

            // A repeat Show with the same cancel action while visible does nothing; a different
            // action is applied again.
            if (!Hidden && this.cancelAction == cancelAction) {
                return;
            }
            this.cancelAction = cancelAction;
            Hidden = false;
            NeedsLayoutChildren = true;
            // The overlay is moved to the front only after Start has run.
            if (isStarted) {
                transform.SetAsLastSibling();
            }
                
            CancelButton.Action = () => cancelAction?.Invoke();
            // The cancel button is shown only when a cancel action is given.
            CancelButton.Hidden = cancelAction == null;

            pointerComponent.Pointer = MousePointerType.Sanduhr;
        }

        public void Hide() {
            if (destroyed) {
                return;
            }
            Hidden = true;
        }
    }    
}
