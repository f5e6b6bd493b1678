namespace Sydenor.Backend.Device.RemoteControl
{
    public enum RemoteControlInputPhase
    {
        /// <summary>
        /// A button press can appear as a sequence of phases, such as Pressed, any number of
        /// Repeated, then Released.
        /// </summary>
        Pressed,
        Released,
        Clicked,
        Repeated,

        // The names the UI's action resolver uses for the same phases.
        Press = Pressed,
        Release = Released,
        Hold = Repeated,
    }
}
