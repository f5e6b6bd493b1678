// Stand-in for UnityEngine.UI.Selectable (the engine's UI module): a UI element that can be
// selected and used. Interactability follows the element's own flag and the CanvasGroups above it;
// a press selects it in the current EventSystem; the enabled ones are listed. The state tints are
// kept, nothing is drawn.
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

        private static readonly List<Selectable> all = new List<Selectable>();

        private bool interactableField = true;

        // The selectables that are active and enabled.
        public static int allSelectableCount => all.Count;

        // Copies as many of them as fit into the array; returns how many it copied.
        public static int AllSelectablesNoAlloc(Selectable[] selectables)
        {
            int count = System.Math.Min(selectables.Length, all.Count);
            all.CopyTo(0, selectables, 0, count);
            return count;
        }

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

        // False when the element or an enabled CanvasGroup above it is not interactable.
        public virtual bool IsInteractable()
        {
            if (!interactableField)
                return false;
            foreach (var group in GetComponentsInParent<CanvasGroup>())
            {
                if (group.enabled && !group.interactable)
                    return false;
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
                return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        // A left press selects the element when it can be navigated to.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable() &&
                navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            all.Add(this);
        }

        protected override void OnDisable()
        {
            all.Remove(this);
            base.OnDisable();
        }
    }
}
