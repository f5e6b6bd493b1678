using System;
using PeldaRia.Common;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Sydenor.UI.Workout.Common.Cards
{
    /// <summary>
    /// Generic UI class for selection cards which shows a semi-transparent border around the card on mouseover.
    /// </summary>
    public class SelectableCard : UIBehaviourWithLog, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, ISelectHandler
    {
        /// <summary>
        /// The thickness of the border around the card.
        /// </summary>
        private const float BorderThickness = 1;

        /// <summary>
        /// Semi-transparent white used for the card's own border, distinct from the darker shadow
        /// drawn behind it on hover.
        /// </summary>
        private readonly Color borderColor = Colors.Workouts.White16;
        private readonly Color mouseOverShadowColor = Colors.Workouts.Black;
        private readonly Color shadowBorderColor = Colors.Workouts.White24;

        /// <summary>
        /// Extra width in units added on hover; the scale in OnPointerEnter divides it by the
        /// shadow width, so a 300 wide card scales to 316/300 ≈ 1.053 horizontally.
        /// </summary>
        private const float HoverOffset = 16;

        /// <summary>
        /// Applied on hover and subtracted again in DisableShadow, so the card lifts 8 left and 16
        /// down relative to the shadow left at the old position.
        /// </summary>
        private readonly Vector2 shift = new Vector2(-8, -16);

        /// <summary>
        /// Button component which triggers the selection action.
        /// </summary>
        public Button ButtonComponent =>
            transform.GetComponent<Button>() ?? transform.AddComponent<Button>();

        /// <summary>
        /// Interactable state of the component (forwarded from the button component).
        /// </summary>
        public bool Interactable
        {
            get { return ButtonComponent.interactable; }
            set { ButtonComponent.interactable = value; }
        }

        /// <summary>
        /// The Button's associated action when clicked (forwarded from the button component).
        /// </summary>
        public UnityEngine.UI.Button.ButtonClickedEvent OnClick
        {
            get { return ButtonComponent.onClick; }
            set { ButtonComponent.onClick = value; }
        }

        /// <summary>
        /// Action invoked once the button is pressed.
        /// </summary>
        public readonly ButtonSelectedEvent OnSelected = new ButtonSelectedEvent();

        private Shadow shadow;

        private UIView view;

        /// <summary>
        /// Position recorded after the hover shift; DisableShadow only undoes the shift if the view
        /// has not been moved since, so a relayout during hover is not shifted back a second time.
        /// </summary>
        private Vector2 shiftedPosition;

        private BuildConfig buildConfig;

        protected override void Awake()
        {
            base.Awake();

            buildConfig = BuildConfig.GetInstance();

            view = GetComponent<UIView>();
            if (view == null)
            {
                log.Warn("SelectableCard is intended for use with descendants of UIView only.");
            }

            // we want to listen on Enter/Exit events also when the button is disabled
            transform.AddComponent<MouseOverPointer>();
            if (Platform.IsMobile)
                return;

            // On mobile no shadow is created, so every later shadow check sees null and hover
            // handling does nothing.
            shadow = UIRect.Create<Shadow>(transform, "shadow");
            // When the pointer leaves the shadow, the card's exit handler runs with null event
            // data, which skips the check for the pointer having moved onto the shadow.
            shadow.PointerExit = () => OnPointerExit(null);
            shadow.BackgroundColor = mouseOverShadowColor;
            // While inactive the shadow is parked under the card so it moves and is destroyed with
            // it; it is only reparented to the card's parent while hovered.
            shadow.Parent = view.transform;
            shadow.Active = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Platform.IsMobile)
                return;

            // The Active check makes repeated enter events idempotent, so the shift is never
            // applied twice.
            if (view.IsDestroyed() || shadow == null || shadow.Active)
                return;

            // The shadow becomes a sibling at the card's unshifted position and is moved to first
            // sibling so it draws behind the card.
            shadow.Parent = view.Parent;
            shadow.Position = view.Position;
            shadow.Active = true;
            shadow.Size = view.Size;
            shadow.SetAsFirstSibling();

            // Shadow.Size equals view.Size here, so the x scale is (width + HoverOffset) / width
            // and y stays 1.
            view.Scale = new Vector3((view.Size.x + HoverOffset) / shadow.Size.x, 1, 1);
            view.Position += shift;
            shiftedPosition = view.Position;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (view.IsDestroyed() || shadow == null || !shadow.Active)
                return;

            // Leaving the card onto its own shadow must not end the hover, since the shadow sits
            // under the card's old position.
            if (eventData != null && eventData.pointerEnter == shadow.gameObject)
                return;

            DisableShadow();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click ends the hover immediately, restoring position and scale before any
            // selection handling moves the card.
            DisableShadow();
        }

        public void OnSelect(BaseEventData eventData)
        {
            OnSelected.Invoke(this);
        }

        private void DisableShadow()
        {
            if (shadow == null)
                return;

            // Undoes the shift only if the card is still where the hover put it.
            if (view.Position == shiftedPosition)
            {
                view.Position -= shift;
            }

            view.Scale = Vector3.one;

            shadow.Active = false;
            shadow.Parent = view.transform;
        }

        /// <summary>
        /// Unity event describing the card selection event.
        /// </summary>
        public class ButtonSelectedEvent : UnityEvent<SelectableCard> { }

        /// <summary>
        /// Helper UI class for showing mouseover border around the card.
        /// </summary>
        private class Shadow : UIView, IPointerExitHandler
        {
            public Action PointerExit;
            
            public void OnPointerExit(PointerEventData eventData)
            {
                PointerExit?.Invoke();
            }
        }
    }
}
