using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.RideSettings
{
    public class RideSettingsHelpScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private enum ScrollDirection
        {
            Left = -1, 
            Right = 1
        }

        private const int ScrollDelta = 680;
        
        private VisualElement firstTimeInfo;
        
        private Button closeButton;
        private VisualElement leftArrow;
        private Button leftButton;
        
        private VisualElement rightArrow;
        private Button rightButton;

        private ScrollView scrollView;

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        public override void OnEscape()
        {
            Close();
        }

        public bool ShowFirstTimeInfo
        {
            set => firstTimeInfo.SetDisplay(value);
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            firstTimeInfo = root.AssertQ("FirstTimeInfo");
            firstTimeInfo.SetDisplay(false);
            
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            leftArrow = root.AssertQ("LeftScrollArrow");
            // Both the container and its inner button scroll on click, so a tap anywhere on the
            // arrow area counts.
            leftArrow.Clicked(() => Scroll(ScrollDirection.Left));

            leftButton = leftArrow.AssertQ<Button>("Button");
            leftButton.Clicked(() => Scroll(ScrollDirection.Left));

            rightArrow = root.AssertQ("RightScrollArrow");
            rightArrow.Clicked(() => Scroll(ScrollDirection.Right));
            
            rightButton = rightArrow.AssertQ<Button>("Button");
            rightButton.Clicked(() => Scroll(ScrollDirection.Right));

            scrollView = root.AssertQ<ScrollView>("ScrollView");
            scrollView.horizontalScroller.valueChanged += _ => UpdateArrowButtons();
            
            // Only update arrows after layout is done
            scrollView.RegisterCallbackOnce<GeometryChangedEvent>(_ => UpdateArrowButtons());
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            navigation.Default = closeButton;
            
            closeButton.Navigation(navigation)
                .Down(rightButton)
                .Left(leftButton);

            leftButton.Navigation(navigation)
                .Right(rightButton)
                .Up(closeButton);
            
            rightButton.Navigation(navigation)
                .Left(leftButton)
                .Up(closeButton);
        }

        // The arrow for the side that is not scrollable should be hidden
        // If that arrow is focused, the focus should move to another button
        private void UpdateArrowButtons()
        {
            var scrollX = scrollView.scrollOffset.x;
            // Clamped at zero so content narrower than the viewport gives no negative range, and
            // both arrows hide.
            var maxScrollX = Mathf.Max(0, scrollView.contentContainer.layout.width - scrollView.contentViewport.layout.width);
            
            var leftVisible = scrollX > 0.1f;
            // The 0.1 margin keeps float error at either end from leaving a visible arrow that
            // cannot scroll further.
            var rightVisible = scrollX < maxScrollX - 0.1f;
            
            // Early exit that fixes case where it refocuses left button even though is not visible
            if (leftArrow.GetDisplay() == leftVisible && rightArrow.GetDisplay() == rightVisible) return;

            // Hide the arrow for the side that is not scrollable
            // Hiding the Button is not enough, because it will still obscure touches behind it (the area is still there)
            // Therefore we hide the parent element that is the arrow container
            
            // Treat it a bit differently, if focused, it should focus on the other, if possible
            if (leftVisible == false && leftButton.IsFocused())
            {
                rightArrow.SetDisplay(rightVisible);
                Focus(rightVisible ? rightButton : closeButton);
            }

            if (rightVisible == false && rightButton.IsFocused())
            {
                leftArrow.SetDisplay(leftVisible);
                Focus(leftVisible ? leftButton : closeButton);
            }
            
            // This runs after the focus handling so the focused arrow is hidden only once focus
            // has moved away.
            leftArrow.SetDisplay(leftVisible);
            rightArrow.SetDisplay(rightVisible);
        }

        private void Scroll(ScrollDirection direction)
        {
            // Each press moves 680 pixels, for example from 0 to 680; the ScrollView clamps the
            // value to its range, and the value change updates the arrows.
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x + (int) direction * ScrollDelta, scrollView.scrollOffset.y);
        }
    }
}
