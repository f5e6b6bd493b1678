/*
 * A status bar item that shows the calendar entry point: it plays its Lottie animation when
 * focused or hovered, and a click creates a calendar screen and pushes it.
 */
using Sydenor.Backend.Dashboard;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Calendar;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status
{
    public class StatusBarCalendar : UitkTemplateScript, IStatusBarItem
    {
        public VisualElement NavigableElement { get; }

        private readonly Image.LottieImage animation;

        public StatusBarCalendar(VisualElement root) : base(root)
        {
            animation = root.AssertQ<Image.LottieImage>("Animation");

            NavigableElement = root.AssertQ("CalendarBackground");

            // Focus covers keyboard or gamepad navigation and PointerEnter covers mouse hover, so
            // both input paths trigger the animation.
            NavigableElement.RegisterCallback<FocusEvent>(_ => Animate());
            NavigableElement.RegisterCallback<PointerEnterEvent>(_ => Animate());

            NavigableElement.Clicked(OpenCalendar, "statusbar/calendar");
        }

        /// <summary>
        /// Required by IStatusBarItem; the calendar takes nothing from the status bar context.
        /// </summary>
        public void Set(StatusBarContext dataContext)
        {
        }

        private void OpenCalendar()
        {
            // A new calendar screen is created on every click, not reused.
            var calendarScreen = Screens.Create<CalendarScreen>();

            Screens.Push(calendarScreen);
        }

        private void Animate()
        {
            animation.Play();
        }
    }
}
