/*
 * Shows, lays out and removes flash messages parented under this RectTransform. A message is
 * placed at its hidden position and then animated to its shown position. Hiding animates it back
 * and then destroys it. When HiResScreenDisplayed reports true, messages are laid out at a reduced
 * width and scaled up by the inverse ratio. Awake must run before any other method, because it
 * creates the rect reference and the message list.
 */
using System;
using System.Collections.Generic;
using PeldaRia.UI.FlashMessage;
using UnityEngine;

namespace PeldaRia.UI.Controller
{
    public class FlashMessagesController : MonoBehaviourWithLog
    {
        /// <summary>
        /// Width factor for the hi-res case. A 1000-unit area gives a layout width of about 711.1
        /// and a scale of about 1.406, so the message still spans 1000 units on screen.
        /// </summary>
        private readonly float hiResScreenDialogRatio = 0.7111111f;

        private RectTransform    rectTransform;
        private List<UIFlashMessage> messages;

        /// <summary>
        /// Optional query; when it is unset, the messages use the normal width and a scale of 1.
        /// </summary>
        public Func<bool> HiResScreenDisplayed;

        #region MonoBehaviour

        protected virtual void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            messages      = new List<UIFlashMessage>();
        }

        #endregion

        #region Properties

        protected float Width => rectTransform.rect.size.x;
        protected float Height => rectTransform.rect.size.y;

        #endregion

        #region Public Methods

        public void ShowFlashMessage(UIFlashMessage message)
        {
            // Showing a message that is already tracked does nothing.
            if (messages.Contains(message)) return;
            var hiResScreenDisplayed = HiResScreenDisplayed?.Invoke() ?? false;
            var width = hiResScreenDisplayed ? Width * hiResScreenDialogRatio : Width;

            message.Parent = transform;
            if (message.Timeout > 0)
            {
                // Only a positive timeout schedules an automatic hide.
                message.HideAfter(message.Timeout);
            }
            message.RectTransform.localScale = Vector3.one * (hiResScreenDisplayed ? 1.0f / hiResScreenDialogRatio : 1.0f);
            message.Width = width;
            message.SetPrefferedHeight();
            // Starting at the hidden position and animating to the shown one makes the message
            // slide in from its edge.
            message.Position = GetPosition(message, false);
            message.SetPositionAnimated(GetPosition(message));
            message.NeedsLayoutChildren = true;
            message.LayoutChildrenIfNeeded();
            messages.Add(message);
        }

        public void OnScreenChange()
        {
            LayoutFlashMessages();
        }

        public void HideFlashMessage(UIFlashMessage message)
        {
            message.SetPositionAnimated(GetPosition(message, false), completed: () =>
            {
                DestroyFlashMessage(message);
            });
        }

        public void HideAllMessagesWithoutDelay()
        {
            foreach (var message in messages)
            {
                // Unity's overloaded equality treats destroyed objects as null, so messages
                // already destroyed are skipped.
                if (message.gameObject != null)
                {
                    Destroy(message.gameObject);
                }
            }
            messages.Clear();  
        }

        #endregion

        #region Private Methods

        private void DestroyFlashMessage(UIFlashMessage message)
        {
            if (message.gameObject != null)
            {
                Destroy(message.gameObject);
            }
            // The message is dropped from the list after the slide-out finishes, so
            // LayoutFlashMessages keeps handling it until then.
            messages.Remove(message);
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
            LayoutFlashMessages();
        }

        protected void LayoutFlashMessages()
        {
            var hiResScreenDisplayed = HiResScreenDisplayed?.Invoke() ?? false;
            var width = hiResScreenDisplayed ? Width * hiResScreenDialogRatio : Width;

            foreach (var message in messages)
            {
                // Repositions without animation, always to the shown position.
                message.RectTransform.localScale = Vector3.one * (hiResScreenDisplayed ? 1.0f / hiResScreenDialogRatio : 1.0f);
                message.Width = width;
                message.SetPrefferedHeight();
                message.Position = GetPosition(message);
            }
        }

        /// <summary>
        /// Height multiplied by the vertical scale, so the offsets match the scaled size.
        /// </summary>
        private float ScaledMessageHeight(UIFlashMessage message)
        {
            return message.Height * message.RectTransform.localScale.y;
        }

        /// <summary>
        /// Top: shown at y 0 and hidden at minus its scaled height. Bottom: shown at Height minus
        /// its scaled height and hidden at Height. With Height 800 and a scaled height 60, a bottom
        /// message is shown at 740 and hidden at 800.
        /// </summary>
        private Vector2 GetPosition(UIFlashMessage message, bool show = true)
        {
            if (message.Location == FlashMessageLocation.Top)
            {
                return new Vector2(0, show ? 0 : -ScaledMessageHeight(message));
            }
            else
            {
                return new Vector2(0, show ? Height - ScaledMessageHeight(message) : Height);
            }
        }

        #endregion
    }
}
