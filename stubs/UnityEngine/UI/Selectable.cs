// Stand-in for UnityEngine.UI.Selectable (the engine's UI module): a UI element that can be
// selected and used. Interactability follows the element's own flag and the CanvasGroups above it;
// a press selects it in the current EventSystem; explicit navigation names its neighbours. The
// state tints are kept, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        private bool interactableField = true;

        public bool interactable
        {
            get => interactableField;
            set
            {
                if (interactableField == value)
                    return;
                interactableField = value;
                // An element that stops being interactable loses the selection.
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        public Navigation navigation { get; set; } = Navigation.defaultNavigation;

        public Graphic targetGraphic { get; set; }

        public Transition transition { get; set; } = Transition.ColorTint;

        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        public Image image
        {
            get => targetGraphic as Image;
            set => targetGraphic = value;
        }

        protected bool hasSelection { get; private set; }

        protected bool isPointerInside { get; private set; }

        protected bool isPointerDown { get; private set; }

        // False when the element or a CanvasGroup above it (up to one that ignores its parents)
        // is not interactable.
        public virtual bool IsInteractable()
        {
            if (!interactableField)
                return false;
            var groups = new List<CanvasGroup>();
            for (var t = transform; t != null; t = t.parent)
            {
                groups.Clear();
                groups.AddRange(t.GetComponents<CanvasGroup>());
                bool ignoreParents = false;
                foreach (var group in groups)
                {
                    if (group.enabled && !group.interactable)
                        return false;
                    ignoreParents |= group.enabled && group.ignoreParentGroups;
                }
                if (ignoreParents)
                    break;
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
                return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;

        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;

        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;

        // Explicit navigation names the neighbours; other modes find none here.
        public virtual Selectable FindSelectableOnUp() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnUp : null;

        public virtual Selectable FindSelectableOnDown() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnDown : null;

        public virtual Selectable FindSelectableOnLeft() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnLeft : null;

        public virtual Selectable FindSelectableOnRight() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnRight : null;

        protected override void OnDisable()
        {
            isPointerDown = false;
            isPointerInside = false;
            base.OnDisable();
        }
    }
}
