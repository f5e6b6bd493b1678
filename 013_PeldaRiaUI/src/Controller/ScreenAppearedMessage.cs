namespace PeldaRia.UI.Controller
{
    /// <summary>
    /// Published by ScreensController when a screen becomes the top one: Pushed is true when it was
    /// just pushed, false when it was uncovered by a pop.
    /// </summary>
    public class ScreenAppearedMessage
    {
        public ScreenAppearedMessage(UIScreen screen, bool pushed)
        {
            Screen = screen;
            Pushed = pushed;
        }

        public UIScreen Screen { get; }

        public bool Pushed { get; }
    }
}
