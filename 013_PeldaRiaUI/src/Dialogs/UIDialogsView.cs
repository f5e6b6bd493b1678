/*
 * Hosts dialogs over the screen in two groups. Non-modal dialogs are children of this view,
 * stacked vertically and centred. Each modal dialog is placed inside its own full-size overlay
 * view. ShowDialog and HideDialog keep the two lists in step with the hierarchy and mark layout as
 * needed. LayoutChildren then positions the non-modals and brings each modal's overlay to the
 * front in list order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PeldaRia.UI.Dialogs {
    public class UIDialogsView : UIRect {
        private const int Spacing = 20;

        private readonly List<UIView> modalDialogs = new List<UIView>();
        private readonly List<UIView> nonModalDialogs = new List<UIView>();

        public Color ModalOverlayColor { get; set; } = new Color(0, 0, 0, 0.8f);

        /// <summary>
        /// Holds only the most recently created overlay; layout resizes it, while each modal's
        /// overlay is also reached through that dialog's Parent.
        /// </summary>
        protected UIView Overlay { get; private set; }

        public int DialogCount => modalDialogs.Count + nonModalDialogs.Count;

        /// <summary>
        /// A dialog already shown in either group is ignored, completed included. The completed
        /// callback runs synchronously before layout happens.
        /// </summary>
        public virtual void ShowDialog(UIView dialog, bool modal, System.Action completed = null)
        {
            if (modalDialogs.Contains(dialog) || nonModalDialogs.Contains(dialog)) { return; }

            // Push to front.
            SetAsLastSibling();

            // Add dialog.
            if (modal) {
                // The overlay is created as a child of this view and takes the dialog as its
                // child.
                dialog.Parent = CreateModalOverlay().transform;
                modalDialogs.Add(dialog);
            }
            else {
                dialog.Parent = transform;
                nonModalDialogs.Add(dialog);
            }

            completed?.Invoke();

            NeedsLayoutChildren = true;
        }

        public virtual void HideDialog(UIView dialog, System.Action completed = null)
        {
            if (!modalDialogs.Contains(dialog) && !nonModalDialogs.Contains(dialog)) { return; }

            // Membership was checked above, so a dialog absent from modalDialogs is known to be
            // non-modal.
            bool isModal = modalDialogs.Contains(dialog);
            // Overlay is just parent.
            if (isModal) {
                // A modal dialog's overlay is destroyed with it, since the overlay was created for
                // that dialog alone.
                Destroy(dialog.Parent.gameObject);
            }
            Destroy(dialog.gameObject);

            if (isModal) {
                modalDialogs.Remove(dialog);
            }
            else {
                nonModalDialogs.Remove(dialog);
            }

            completed?.Invoke();

            NeedsLayoutChildren = true;
        }

        private UIView CreateModalOverlay()
        {
            Overlay = Create<UIView>(transform);
            Overlay.name = "Overlay";
            Overlay.BackgroundColor = ModalOverlayColor;
            // Sized to this view now; later layouts resize it again.
            Overlay.Size = Size;

            return Overlay;
        }

        private float GetNonModalDialogsHeight()
        {
            if (nonModalDialogs.Count == 0) { return 0; }

            // Gaps are counted only between dialogs. Heights 100 and 60 with Spacing 20 give 180.
            return nonModalDialogs.Sum(nmd => nmd.Height) + (nonModalDialogs.Count - 1) * Spacing;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (Overlay != null) {
                Overlay.Position = Vector2.zero;
                Overlay.Size = Size;
            }

            // Centres the stack vertically. With Height 600 and a stack of 180, the first dialog's
            // top is 210; after its 100 height, the next one starts at 330.
            float top = (Height - GetNonModalDialogsHeight()) / 2f;

            foreach (var nonModalDialog in nonModalDialogs) {
                nonModalDialog.CenterX = CenterX;
                nonModalDialog.Top = top;

                top = nonModalDialog.Bottom + Spacing;

                nonModalDialog.NeedsLayoutChildren = true;
            }

            foreach (var modalDialog in modalDialogs) {
                // Later modals end up above earlier ones and above all non-modal dialogs.
                modalDialog.Parent.SetAsLastSibling();
                modalDialog.ParentRect.Size = Size;
                modalDialog.ParentRect.Position = Vector2.zero;
                modalDialog.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0f, 0f, 0f, 0f);
                modalDialog.NeedsLayoutChildren = true;
            }
        }
    }
}
