namespace Sydenor.UI.Sys.StateMachine
{
    /// <summary>
    /// App-wide state.
    /// </summary>
    public enum AppState
    {
        Idle,
        Busy,
        InTraining
    }
}
