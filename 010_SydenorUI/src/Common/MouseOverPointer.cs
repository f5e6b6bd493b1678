/*
 * Swaps the mouse cursor while the pointer is over this object, and puts back the default one on
 * exit or when the component is disabled. Enter and exit both go through SetPointer. SetPointer
 * looks up a cursor definition by the integer value of a MousePointerType and applies it globally
 * through Cursor.SetCursor, loading the texture on first use. Over a Selectable that is disabled
 * or not interactable, entering does nothing, while exiting still resets the cursor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sydenor.UI.Common
{
    public class MouseOverPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Entries are indexed by the integer value of MousePointerType, so their order must follow
        /// that enum, and a value with no entry throws. The first entry has no resource path, so
        /// its Texture stays null.
        /// </summary>
        private static readonly System.Collections.ObjectModel.ReadOnlyCollection<PointerDefinition> PointerResourceList =
            new List<PointerDefinition>()
            {
                new PointerDefinition(""),
                new PointerDefinition("Images/pointers/PointerButtonHover", new Vector2(7.0f, 0.0f)),
                new PointerDefinition("Images/pointers/PointerWaiting")
            }.AsReadOnly();

        public MousePointerType Pointer { get; set; } = MousePointerType.Hand;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            Selectable selectable = GetComponent<Selectable>();
            // Objects with no Selectable component always get the cursor on enter.
            if (selectable == null || (selectable.enabled && selectable.interactable))
            {
                Show();
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            Hide();
        }

        private void Show()
        {
            SetPointer(Pointer);
        }

        private void Hide()
        {
            SetPointer(MousePointerType.Default);
        }

        private void SetPointer(MousePointerType type)
        {
            PointerResourceList[((int)type)].Set();
        }

        private void OnDisable()
        {
            Hide();
        }

        private class PointerDefinition
        {
            private Texture2D texture;

            public string ResourcePath { get; }

            public Vector2 HotSpot { get; }

            public CursorMode CursorMode { get; }

            public Texture2D Texture
            {
                get
                {
                    // Unity's object bool check also treats a destroyed texture as missing, so
                    // such a texture is loaded again.
                    if (!texture && ResourcePath != "")
                    {
                        texture = Resources.Load<Texture2D>(ResourcePath);
                    }

                    return texture;
                }
            }

            public PointerDefinition(string resourcePath = "", Vector2? hotSpot = null,
                CursorMode cursorMode = CursorMode.Auto)
            {
                ResourcePath = resourcePath;
                HotSpot = hotSpot ?? Vector2.zero;
                CursorMode = cursorMode;
            }

            public void Set()
            {
                Cursor.SetCursor(Texture, HotSpot, CursorMode);
            }
        }
    }
}
