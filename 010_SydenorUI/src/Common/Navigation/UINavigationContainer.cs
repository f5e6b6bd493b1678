/*
 * Base class for the highlight view that UINavigation places over the focused item. It finds its
 * UINavigation on its direct parent and resolves the target rect, which an INavigationTargetView
 * may redirect. From that target it supplies the position and corner radius, and subclasses hook
 * focus, defocus, sub-item setup and the confirmation before a move.
 */
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Navigation
{
    public abstract class UINavigationContainer : UIView
    {
        public abstract void SetBordersWithRadius(UIView item = null);

        protected override void Initialize()
        {
            base.Initialize();
            RaycastTarget = false;
        }

        protected UINavigation GetNavigation()
        {
            Transform parent = transform.parent;
            if (!parent)
            {
                return null;
            }

            return parent.GetComponent<UINavigation>();
        }

        public virtual UIRect TargetUIItem()
        {
            UIRect itemUIRect = GetNavigation().Selected?.Rect;

            if (itemUIRect is INavigationTargetView target)
            {
                return target.NavigationTarget;
            }

            return itemUIRect;
        }

        /// <summary>
        /// A passed item takes precedence over the current target; when neither is a UIView, the
        /// radius is all zeros.
        /// </summary>
        protected virtual Vector4 GetCornerRadius(UIView item = null)
        {
            if ((item ? item : TargetUIItem()) is UIView itemUIView)
            {
                return itemUIView.CornerRadius;
            }

            return item ? item.CornerRadius : default;
        }

        /// <summary>
        /// Returning false makes UINavigation skip scrolling and repositioning for this focus
        /// change.
        /// </summary>
        public virtual bool BeforeContainerMove(Node node)
        {
            SetBordersWithRadius();
            return true;
        }

        public virtual void InitSubItems(Node node) { }

        /// <summary>
        /// The position is relative to the given screen, and with no target it is InactivePosition.
        /// </summary>
        public virtual Vector2 GetTargetUIPosition(UIRect screen)
        {
            UIRect targetUIItem = TargetUIItem();
            if (targetUIItem == null)
            {
                return UIRect.InactivePosition;
            }

            targetUIItem.TryGetPositionInParent(screen, out Vector2 position);

            return position;
        }

        public virtual void OnFocus(Node node) { }

        public virtual void OnDefocus(Node node) { }

        public virtual bool Animate { get; } = true;
    }
}
