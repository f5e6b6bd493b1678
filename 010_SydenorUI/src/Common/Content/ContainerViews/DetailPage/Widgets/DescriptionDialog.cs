/*
 * A cancellable dialog that shows a long text in a vertical scroll view, where up and down input
 * move the text by a fixed step. The dialog itself is transparent and 1360 by 780. LayoutChildren
 * wraps the label to the inner width and shrinks the scroll view to the text when the text is
 * shorter than the space.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets
{
    public class DescriptionDialog : Design3Dialog
    {
        private const float DialogWidth = 1360;
        private const float DialogHeight = 780;
        private const float ArrowScrollOffset = 150;
        private const float JoypadScrollOffset = 10;

        private UIScrollView scrollView;
        private UILabel label;
        
        public override Color? CustomOverlayColor => Colors.Design3.Background.OverlayDialog;

        public string Text
        {
            get => label.Text;
            set => label.Text = value;
        }
        
        protected override void Initialize()
        {
            base.Initialize();
            BackgroundColor = Colors.Clear;
            
            scrollView = UIRect.Create<UIScrollView>(transform, nameof(scrollView));
            scrollView.Horizontal = false;
            scrollView.Viewport.MaskChildren = false;
            // Only vertical scrolling is used, so the horizontal bar is removed entirely.
            Destroy(scrollView.HorizontalScrollBar.gameObject);
            label = LabelFactory.Design3.Create(scrollView.Content.transform, nameof(label), LabelStyles.Title40Bold,
                Colors.Design3.Text.Default);
            
            SetCancellable();
        }

        /// <summary>
        /// Input handlers are attached while the dialog is enabled and detached in OnDisable, so a
        /// hidden dialog stops reacting and the shared input controller keeps no handler for it.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            InputController.Instance.Down += ScrollDown;
            InputController.Instance.Up += ScrollUp;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            InputController.Instance.Down -= ScrollDown;
            InputController.Instance.Up -= ScrollUp;
        }

        /// <summary>
        /// Each press moves the content offset by 150 along y; ScrollUp uses the same step in the
        /// other direction.
        /// </summary>
        private void ScrollDown()
        {
            scrollView.ContentOffset = new Vector2(scrollView.ContentOffset.x, scrollView.ContentOffset.y + ArrowScrollOffset);
        }

        private void ScrollUp()
        {
            scrollView.ContentOffset = new Vector2(scrollView.ContentOffset.x, scrollView.ContentOffset.y - ArrowScrollOffset);
        }
        
        public override void SetPreferredSize()
        {
            base.SetPreferredSize();
            Width = DialogWidth;
            Height = DialogHeight;
        }

        /// <summary>
        /// With a height of 780 and top and bottom insets of 100, the scroll view is at most 680
        /// high. A label 400 high gives a scroll view 400 high, centered in the dialog.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            label.TrimSize(Width - Insets.leftRight);
            scrollView.Content.Size = label.Size;
            scrollView.Width = label.Width;
            scrollView.Height = Mathf.Min(Height - Insets.topBottom, scrollView.Content.Height);
            scrollView.Center = Size / 2f;
        }
    }
}
