using System;                          // TimeSpan
using PeldaRia.UI.Controller;          // MonoBehaviourWithLog
using UnityEngine;                     // Cursor
using UnityEngine.InputSystem;         // Mouse.current, InputAction

namespace Sydenor.UI.Utils;

/// <summary>
/// Hides the mouse cursor after a period without mouse movement and shows it again when the mouse moves.
/// </summary>
public class MouseCursorScript : MonoBehaviourWithLog
{
    private const float TimeoutSeconds = 10f;  // 10s
    private InputAction mouseMoveAction;

    private bool cursorVisible   = true;
    private long lastMouseMovement = long.MinValue;

    protected void OnEnable()
    {
        var inputController = InputController.Instance;
        // Paired with the unsubscribe in OnDisable so a disabled component never reacts to
        // movement.
        inputController.PointMove += OnMouseMoved;
    }

    void OnMouseMoved()
    {
        lastMouseMovement = DateTime.UtcNow.Ticks;

        // Only the change from hidden to visible touches Cursor.visible; repeated movement just
        // refreshes the timestamp.
        if (cursorVisible) return;

        cursorVisible = true;
        Cursor.visible = true;
    }

    void Update()
    {
        // if the mouse is not plugged in
        if (Mouse.current == null)
        {
            Destroy(this);
            return;
        }

        // Ten seconds equals 100,000,000 ticks; long.MinValue plus that is still negative, so
        // before the first movement the cursor is hidden on the first frame.
        bool shouldBeVisible = lastMouseMovement + TimeSpan.FromSeconds(TimeoutSeconds).Ticks > DateTime.UtcNow.Ticks;

        if (cursorVisible != shouldBeVisible)
        {
            Cursor.visible = cursorVisible = shouldBeVisible;
            if (cursorVisible == false)
            {
                log.Info("Hide cursor");
            }
        }
    }

    protected void OnDisable()
    {
        var inputController = InputController.Instance;
        inputController.PointMove -= OnMouseMoved;
    }

    void OnDestroy()
    {
        // Restores the cursor on teardown so it never stays hidden after this component is gone.
        if (Mouse.current != null)
        {
            Cursor.visible = true;
        }
    }
}
