// Stand-in for UnityEngine.UI.Navigation (the engine's UI module): how a selectable hands the
// selection on with the arrow keys or gamepad.
namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }

        public Selectable selectOnUp { get; set; }

        public Selectable selectOnDown { get; set; }

        public Selectable selectOnLeft { get; set; }

        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }
}
