/*
 * Message pairing a screen with a Pushed flag; both fields are public and set by the constructor.
 */
namespace Sydenor.UI.Common.ScreenSystem {
    public class TopScreenChanged {
        public IScreen Screen;
        public bool Pushed;

        public TopScreenChanged(IScreen screen, bool pushed) {
            Screen = screen;
            Pushed = pushed;
        }
    }
}
