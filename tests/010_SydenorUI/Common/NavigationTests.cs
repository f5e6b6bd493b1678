/*
 * Lays out four absolutely placed buttons whose SetUpNavigation sets the default focus and the
 * moves between them. It then sends navigation move events and reads the panel's focus controller
 * to see where the focus lands. The second test checks NavTarget's grouping directly, on buttons
 * that belong to no screen.
 */
using System;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;
using Xunit;
using NavTarget = Sydenor.UI.UIToolkit.Common.Navigation.UitkNavigation.NavTarget;

namespace Sydenor.Tests.SydenorUI.Common
{
    // Four buttons in a row: Start, a hidden one, a near one and a far one.
    public class RowScreen : UitkScreen
    {
        public const string View =
            "<UXML><VisualElement name=\"ScreenBackground\"/><Button name=\"Start\"/><Button name=\"Hidden\"/><Button name=\"Near\"/><Button name=\"Far\"/></UXML>";

        public Button Start, Hidden, Near, Far;

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Each button is 120 wide, and they sit at 100, 300, 500 and 900 on the same top, so
            // from Start (100) Near is 400 away and Far is 800 away.
            Start = Place("Start", 100);
            Hidden = Place("Hidden", 300);
            Near = Place("Near", 500);
            Far = Place("Far", 900);
            // Display None keeps Hidden from taking the focus, so the first priority of Start's
            // Right move cannot be used.
            Hidden.style.display = DisplayStyle.None;

            navigation.Default = Start;
            // Priorities: the hidden button first, else the nearer of the two others.
            Start.Navigation(navigation).Right(Hidden, Far.Or(Near));
            // Only Start (Right) and Near (Left) get instructions; every other element and
            // direction, such as Down from Near, has none.
            Near.Navigation(navigation).Left(Start);
        }

        private Button Place(string name, float left)
        {
            var button = root.Q<Button>(name);
            button.style.position = Position.Absolute;
            button.style.left = left;
            button.style.top = 200;
            button.style.width = 120;
            button.style.height = 60;
            return button;
        }
    }

    /// <summary>
    /// Moving the focus on a UI Toolkit screen by its navigation instructions.
    /// </summary>
    [Collection("EngineLoop")]
    public class NavigationTests : IDisposable
    {
        private readonly UIRig rig = new UIRig((typeof(RowScreen), RowScreen.View));

        public void Dispose() => rig.Dispose();

        private static VisualElement Move(RowScreen screen, VisualElement from, NavigationMoveEvent.Direction direction)
        {
            using (var move = NavigationMoveEvent.GetPooled(direction))
                from.SendEvent(move);
            return screen.RootVisualElement.panel.focusController.focusedElement as VisualElement;
        }

        [Fact]
        public void AMoveGoesToTheFirstPriorityThatCanTakeTheFocusAndThereToTheNearest()
        {
            var screen = rig.Manager.InstantiateScreen<RowScreen>();
            rig.Stack.Push(screen);
            UIRig.Frames(3);

            Assert.Same(screen.Start, screen.RootVisualElement.panel.focusController.focusedElement);
            // Right from Start: Hidden is the first priority but is not displayed, so the second
            // group decides, and Near at 500 is nearer than Far at 900.
            Assert.Same(screen.Near, Move(screen, screen.Start, NavigationMoveEvent.Direction.Right));
            // No instruction for a direction leaves the focus where it is.
            Assert.Same(screen.Near, Move(screen, screen.Near, NavigationMoveEvent.Direction.Down));
            Assert.Same(screen.Start, Move(screen, screen.Near, NavigationMoveEvent.Direction.Left));
        }

        [Fact]
        public void EmptyTargetsAreDroppedAndPrioritiesKeepTheirOrder()
        {
            var (a, b, c) = (new Button(), new Button(), new Button());

            Assert.True(NavTarget.Priorities(NavTarget.Empty, (VisualElement)null, new VisualElement[] { null }).IsEmpty);
            // A single element becomes a one-member group, Empty is dropped, and OneOf(b, c) stays
            // one group of two in the order given.
            Assert.Equal(new[] { new[] { a }, new[] { b, c } }, NavTarget.Priorities(a, NavTarget.Empty, NavTarget.OneOf(b, c)).Groups);
            Assert.Equal(new[] { new[] { c }, new[] { a } }, ((NavTarget)a).Prepend(c).Groups);
            // OneOf merges a Priorities whose only remaining group is [a] with b into a single
            // group [a, b].
            Assert.Equal(new[] { new[] { a, b } }, NavTarget.OneOf(NavTarget.Priorities(a, NavTarget.Empty), b).Groups);
        }
    }
}
