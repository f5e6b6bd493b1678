namespace Sydenor.UI.Sys.StateMachine
{
    /// <summary>
    /// App-wide state.
    /// </summary>
    public enum AppState
    {
        Idle,
        Busy,
        InTraining,

        // The name some callers use for Idle: only the dashboard makes the app idle.
        Dashboard = Idle
    }
}
