/*
 * Full-screen overlay that hosts one dialog at a time. ShowDialog puts the dialog under it, sizes
 * Design3Dialog instances, scales them down for screens without dashboard scaling and to fit, and
 * moves an active close button up into the overlay's top-right corner. HideDialog hands the close
 * button back, clears and disables DialogNavigation and destroys the dialog. LayoutChildren
 * centres or top-aligns the current dialog, and the overlay is inactive while no dialog is shown.
 */
using System;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using PeldaRia.UI;
using UnityEngine;
using Design3Colors = Sydenor.UI.Common.Consts.Colors.Design3;

namespace Sydenor.UI.Common.Dialog
{
    public class Design3DialogsView : UIView
    {
        /// <summary>
        /// Scale applied to Design3Dialog instances shown over a BaseScreen that does not implement
        /// IScaling&lt;DashboardScaling&gt;.
        /// </summary>
        private readonly float legacyScreenDialogRatio = 0.7111111f;
        private const float DialogInset = 80f;
        
        private UIView currentDialog;
        private UIRect closeButton;
        
        private Color DefaultOverlayColor => Design3Colors.Background.Overlay;
        
        public UINavigation DialogNavigation { get; private set; }
        public bool IsDialogActive => currentDialog != null;

        protected override void Initialize()
        {
            base.Initialize();
            BackgroundColor = DefaultOverlayColor;
            DialogNavigation = gameObject.AddComponent<UINavigation>();
            DialogNavigation.enabled = false;
            Active = false;
        }

        /// <summary>
        /// Showing the current dialog again does nothing; showing a different one first hides the
        /// old one with a warning.
        /// </summary>
        public virtual void ShowDialog(UIView dialog, Action completed = null)
        {
            if (dialog == null)
            {
                log.Warn("Trying to show dialog that is null!");
                return;
            }
            if (currentDialog == dialog)
            {
                return;
            }
            
            if (currentDialog != null)
            {
                log.Warn($"Dialog {currentDialog.name} was not closed properly, but was replaced by another ({dialog.name})");
                HideDialog(currentDialog);
            }
            
            Active = true;
            BackgroundColor = DefaultOverlayColor;
            
            currentDialog = dialog;
            dialog.Parent = transform;

            // The dialog's own overlay colour, if any, replaces the default for as long as it is
            // shown.
            if (dialog is Design3Dialog d3d)
            {
                d3d.SetPreferredSize();
                BackgroundColor = d3d.CustomOverlayColor ?? DefaultOverlayColor;

                if (Parent.TryGetComponent(out BaseScreen screen))
                {
                    if (screen is not IScaling<DashboardScaling>)
                    {
                        dialog.RectTransform.localScale = 
                            Vector3.one * legacyScreenDialogRatio;
                    }
                }
                
                // The close button is moved under the overlay so the overlay can place it in its
                // own corner. It takes the dialog's scale as it is at this point, before any fit
                // scaledown below.
                if (d3d.CloseButton != null)
                {
                    closeButton = d3d.CloseButton;
                    closeButton.Parent = transform;
                    closeButton.RectTransform.localScale = dialog.RectTransform.localScale;
                }
            }

            // The fit scaledown multiplies any legacy scale already applied.
            if (!CheckForFit(dialog, out var requiredScaledown))
            {
                var dialogTransform = dialog.RectTransform;
                dialogTransform.localScale *= requiredScaledown;
            }
            SetAsLastSibling();
            completed?.Invoke();
            NeedsLayoutChildren = true;
        }
        
        /// <summary>
        /// Ignores any dialog other than the current one. The close button goes back under the
        /// dialog first, so destroying the dialog's GameObject destroys it too.
        /// </summary>
        public virtual void HideDialog(UIView dialog, Action completed = null)
        {
            if (dialog == null || currentDialog != dialog)
            {
                return;
            }

            if (closeButton != null)
            {
                closeButton.Parent = dialog.transform;
                closeButton = null;
            }
            
            DialogNavigation.enabled = false;
            DialogNavigation.Deselect();
            DialogNavigation.Clear();
            UnityEngine.Object.Destroy(dialog.gameObject);
            currentDialog = null;
            completed?.Invoke();
            Active = false;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            if (currentDialog == null)
            {
                return;
            }
            
            // Non-Design3 dialogs and centre-aligned ones are centred.
            if (currentDialog is not Design3Dialog d3d || d3d.Alignment == Design3Dialog.VerticalAlignment.Center)
            {
                currentDialog.RectTransform.pivot = new Vector2(0.5f, 0.5f);
                currentDialog.Position = Size / 2;
            }
            else
            {
                // Top-aligned dialogs hang from a top-centre pivot with an 80 inset scaled like
                // the dialog; at scale 0.5 the gap is 40.
                var dialogInset = currentDialog.RectTransform.localScale.x * DialogInset;
                currentDialog.RectTransform.pivot = new Vector2(0.5f, 1f);
                currentDialog.Position = new Vector2(Width / 2f, dialogInset);
            }

            if (closeButton != null)
            {
                var inset = closeButton.RectTransform.localScale.x * 40f;
                closeButton.Top = inset;
                closeButton.Right = Width - inset;
            }
        }

        /// <summary>
        /// Reports a fit when there is no BaseScreen parent or the screen size is not positive.
        /// Otherwise it compares the overlay's Size with the dialog's scaled size and needs both
        /// ratios above 1. For example, a 1000x1600 dialog at scale 1 in 1920x1080 gives ratios
        /// 1.92 and 0.675, so it is scaled by 0.675.
        /// </summary>
        private bool CheckForFit(UIView dialog, out float requiredScaledown)
        {
            requiredScaledown = 1f;

            if (!Parent.TryGetComponent<BaseScreen>(out var screen))
            {
                return true;
            }
            
            var screenSize = screen.Size;
            if (screenSize.x <= 0f || screenSize.y <= 0f)
            {
                return true;
            }

            var dialogSize = dialog.Size * (Vector2)dialog.RectTransform.localScale;
            var screenScale = Size / dialogSize;
            
            if (screenScale.x > 1 && screenScale.y > 1)
            {
                return true;
            }
            requiredScaledown = Mathf.Min(screenScale.x, screenScale.y);
            return false;
        }
    }
}
