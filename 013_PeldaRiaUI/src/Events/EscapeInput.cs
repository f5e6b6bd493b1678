using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace PeldaRia.UI.Events {
    /// <summary>
    /// Calls OnEscape on the IEscapeHandler on the same GameObject when a cancel input is
    /// performed. It stays silent while a UIInputField has focus, and also while any other handler
    /// below it reports BlockEscape, such as an open dropdown.
    /// </summary>
    public class EscapeInput : UIBehaviour
    {
        private IEscapeHandler handler;
        private InputAction cancelAction;

        protected override void Awake()
        {
            base.Awake();

            handler = GetComponent<IEscapeHandler>();
        }

        protected override void OnEnable()
        {
            // A new action is built on each enable and is released again in OnDisable, so repeated
            // enables do not stack callbacks.
            cancelAction = new InputAction("Cancel", InputActionType.Button);
            cancelAction.AddBinding("<Keyboard>/escape");
            cancelAction.AddBinding("<iOSGameController>/start");
            cancelAction.AddBinding("<Gamepad>/buttonEast");
            cancelAction.AddBinding("<Joystick>/button2");
            cancelAction.performed += OnCancel;
            cancelAction.Enable();
        }

        protected override void OnDisable()
        {
            cancelAction.performed -= OnCancel;
            cancelAction.Disable();
        }

        private void OnCancel(InputAction.CallbackContext a)
        {
            if (handler == null) { return; }

            GameObject currentSelectedGameObject = GetCurrentSelectedGameObject();

            // Check if this is a UIInputField.
            if (currentSelectedGameObject != null) {
                UIInputField uiInputField = currentSelectedGameObject.GetComponent<UIInputField>();
                // The escape is left to the focused input field, including one that was just
                // focused.
                if (uiInputField != null && (uiInputField.IsFocused || uiInputField.WasFocused)) {
                    return;
                }
            }

            // GetComponentsInChildren includes this GameObject, so the own handler is removed. The
            // HashSet drops duplicates.
            var handlers = new System.Collections.Generic.HashSet<IEscapeHandler>(GetComponentsInChildren<IEscapeHandler>());
            handlers.Remove(handler);

            if (!handlers.Any(h => h.BlockEscape)) {
                handler.OnEscape();
            }
        }

        private GameObject GetCurrentSelectedGameObject()
        {
            if (EventSystem.current == null) { return null; }

            return EventSystem.current.currentSelectedGameObject;
        }
    }
}
