/*
 * Hosts the shared 3D rider model inside a fixed-size profile panel, together with a customization
 * button, a round full-screen icon button and an optional full-screen background image. Initialize
 * takes the shared RenderedRiderModelView instance and builds the buttons. OnEnable takes the
 * model back, because another view may have reparented it in the meantime. OnDestroy destroys the
 * model only while this view still owns it. LayoutChildren places the buttons and sizes the model
 * into the area above the customization button, minus ModelViewInsets. The model setup and
 * colouring calls go straight to the model view, so Initialize must have run before any of them.
 */
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Models;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;
using UnityEngine;
using Sydenor.Backend.Avatar;

namespace Sydenor.UI.UserProfile.Career
{
    public class AvatarView : UIView
    {
        /// <summary>
        /// Typed as the base class; LayoutChildren resizes it only when it is a
        /// RenderedRiderModelView, and other kinds keep their own size.
        /// </summary>
        private Sydenor.UI.Common.Models.BaseModelView modelView;

        public const float ReferenceWidth = 544;
        public const float ReferenceHeight = 696;
        /// <summary>
        /// 544 / 696, about 0.78 width per unit of height.
        /// </summary>
        public const float ReferenceAspectRatio = ReferenceWidth / ReferenceHeight;

        /// <summary>
        /// Если равно <c>true</c>, к отступам {@link ModelViewInsets} вьюхи создания {@code AvatarView} будет добавлено
        /// смещение для обеспечения соответствия макету, в котором оно было равно высоте кнопки {@link #AvatarCustomizationButton}.
        /// </summary>
        public bool KeepCustomizationButtonOffset { get; set; } = true;

        /// <summary>
        /// Отступы в трёхмерной вьюхе.
        /// </summary>
        public Insets ModelViewInsets { get; set; } = Insets.zero; 

        /// <summary>
        /// Кнопка для перехода к кастомизации аватара.
        /// </summary>
        public SimpleButton AvatarCustomizationButton { get; private set; }

        /// <summary>
        /// Кнопка для отображения модели на весь экран.
        /// </summary>
        public UIButton FullScreenButton { get; private set; }

        /// <summary>
        /// Действие, которое будет выполнено при клике на кнопку {@link #AvatarCustomizationButton}.
        /// </summary>
        public System.Action AvatarCustomizationButtonClicked { get; set; }

        /// <summary>
        /// Действие, которое будет выполнено при клике на кнопку {@link #FullScreenButton}.
        /// </summary>
        public System.Action FullScreenButtonClicked { get; set; }

        protected override void Initialize()
        {
            base.Initialize();
            // Starting size; LayoutChildren always works from the current Width and Height, so the
            // owner may resize the view afterwards.
            Size = new Vector2(ReferenceWidth, ReferenceHeight);
            BackgroundColor = Colors.Design3.Background.Canvas;

            // Only one model instance exists, and setting Parent moves it under this view, taking
            // it away from whichever view held it before.
            modelView = RenderedRiderModelView.SharedInstance;
            modelView.Parent = transform;
            modelView.Active = true;
            
            AvatarCustomizationButton = ButtonFactory.Design3.Create(
                transform,
                "AvatarCustomizationButton",
                ButtonStyles.Secondary.Large,
                I18n.Other.Get("profileAvatarCustomization", true),
                null,
                true,
                OnAvatarCustomizationButtonClicked);
            AvatarCustomizationButton.GetAnalytics()
                .Init("Avatar_ShowGarage", "AvatarView_AppearanceSettings");
            FullScreenButton = ButtonFactory.CreateIconButton(transform, Resources.Load<Sprite>(FullScreenIconPath));
            FullScreenButton.name = nameof(FullScreenButton);
            FullScreenButton.OnClick.AddListener(OnFullScreenButtonClicked);
            // A 48 by 48 icon button that starts hidden; a click on it only forwards to
            // FullScreenButtonClicked.
            FullScreenButton.Size = new Vector2(48f, 48f);
            FullScreenButton.SetCornerRadius(float.MaxValue);
            FullScreenButton.Hidden = true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Another view may have taken the model while this one was disabled, so the model is
            // pulled back, moved behind the buttons and laid out again.
            if (modelView != null)
            {
                modelView.Parent = transform;
                modelView.Active = true;
                modelView.SetAsFirstSibling();
                LayoutChildren();
            }

            // Runs after the model has been moved to first place, so the background ends up at
            // index 0 and draws behind the model.
            if (backgroundImage != null)
            {
                backgroundImage.SetAsFirstSibling();
            }
        }

        protected override void OnDestroy()
        {
            // Only the owning view destroys the shared instance; if another view already holds it
            // as a child, it is left alive for that view.
            if (modelView != null && modelView.Parent == transform)
            {
                RenderedRiderModelView.DestroySharedInstanceImmediate();
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Completes when the model view's setup completes; ct is passed through unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task SetupModel(UserAvatarSetup setup, System.Threading.CancellationToken ct = default)
        {
            await modelView.Setup(setup, ct);
        }

        public async System.Threading.Tasks.Task SetupModelPart(string category, string gender, string partId, Color color, System.Threading.CancellationToken ct = default)
        {
            await modelView.SetupPart(category, gender, partId, color, ct);
        }

        public void SetModelPartColor(string category, Color color)
        {
            modelView.SetPartColor(category, color);
        }

        public void SetBodyColoredPartsColor(Color color)
        {
            modelView.SetBodyColoredPartsColor(color);
        }

        #region UIView

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // The customization button is centred 40 above the bottom edge, and the full-screen
            // button sits 24 in from the top-right corner.
            AvatarCustomizationButton.CenterX = Width / 2f;
            AvatarCustomizationButton.Bottom = Height - 40f;
            FullScreenButton.Right = Width - 24f;
            FullScreenButton.Top = 24f;
            // The model area stops at the customization button's top when the button is active, or
            // when KeepCustomizationButtonOffset reserves that space while the button is hidden;
            // otherwise it runs to the full height.
            var accountingForButtonH = AvatarCustomizationButton.Active || KeepCustomizationButtonOffset
                ? AvatarCustomizationButton.Top
                : Height;
            // Example: with zero insets, the button hidden and no offset kept, a Height of 696
            // gives a model 696 high and Width wide. Insets larger than the available space clamp
            // the size to 0 rather than going negative.
            var modelViewH = Mathf.Max(0, accountingForButtonH - ModelViewInsets.topBottom);
            var modelViewW = Mathf.Max(0, Width - ModelViewInsets.leftRight);
            if (modelView is RenderedRiderModelView renderedView)
            {
                renderedView.Resize(modelViewW, modelViewH);
            }
            // The model is placed at the insets' top-left corner; the bottom and right insets only
            // shrink its size.
            modelView.Position = new Vector2(
                ModelViewInsets.left,
                ModelViewInsets.top);
            
            if (backgroundImage != null)
            {
                // The background covers the whole view whatever the insets are.
                backgroundImage.Size = Size;
                backgroundImage.Position = Vector2.zero;
            }
        }
        #endregion

        private void OnAvatarCustomizationButtonClicked()
        {
            AvatarCustomizationButtonClicked?.Invoke();
        }

        private void OnFullScreenButtonClicked()
        {
            FullScreenButtonClicked?.Invoke();
        }

        /// <summary>
        /// Hiding the button frees its space for the model only when KeepCustomizationButtonOffset
        /// is false; the model height is recomputed on the next LayoutChildren.
        /// </summary>
        public void ShowAvatarCustomizationButton(bool show)
        {
            AvatarCustomizationButton.Active = show;
        }

        #region Полноэкранный режим

        private const string FullScreenIconPath = "Images/Design3/icon-fullscreen";
        private const string BackgroundImagePath = "Images/Backgrounds/screen-background-half_res";
        
        private UIRawImage backgroundImage;

        public void ShowFullScreenButton(bool show)
        {
            FullScreenButton.Active = show;
        }

        /// <summary>
        /// Adds or removes the background image; repeating a call with the same value does nothing.
        /// </summary>
        public void ShowFullScreenBackground(bool show)
        {
            if (show)
            {
                ShowFullScreenBackground();
                return;
            }
            HideFullScreenBackground();
        }

        private void ShowFullScreenBackground()
        {
            if (backgroundImage != null)
            {
                return;
            }
            // The image is created on the first show. SetAsFirstSibling puts it behind the model
            // and the buttons, and NeedsLayoutChildren lets LayoutChildren size it to the whole
            // view.
            backgroundImage = Create<UIRawImage>(transform, "backgroundImage");
            backgroundImage.Texture = Resources.Load<Texture>(BackgroundImagePath);
            backgroundImage.SetAsFirstSibling();
            NeedsLayoutChildren = true;
        }

        private void HideFullScreenBackground()
        {
            if (backgroundImage == null)
            {
                return;
            }
            // The field is cleared so that OnEnable and LayoutChildren skip the image and a later
            // show creates a new one.
            Destroy(backgroundImage.gameObject);
            backgroundImage = null;
        }
        #endregion
    }
}
